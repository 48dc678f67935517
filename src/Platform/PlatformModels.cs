/*
 * Plain data types that XmlSerializer maps to a level's XML. LevelData is the root element:
 * levelNum is written as an attribute and every other public field as a child element with the
 * field's name.
 */
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Physics.Platform {
    [XmlRoot("LevelData", IsNullable = false)]
    public class LevelData {
        [XmlAttribute]
        public string levelNum;
        public MiniAvatarObject zep;
        public MiniBalloonObject balloon;
        public MiniBalloonString bstring;
        public List<MiniPolygonObject> terrain;
        public List<MiniEnemy> enemies;
        public MiniSensorObject goal;
        public List<MiniThorn> thorns;
        public List<MiniSpike> spikes;
        public List<MiniDecoration> decorations;
        public List<MiniBalloonObject> balloons;
        public bool avatarCreated;
        public bool goalCreated;
    }

    public class MiniAvatarObject {
        public Vector2 avatarPosition;
    }
    /// <summary>
    /// Has no fields, so it is written as an empty element.
    /// </summary>
    public class MiniBalloonString {

    }
    public class MiniBalloonObject {
        public Vector2 position;
        public int order;
    }
    public class MiniPolygonObject {
        /// <summary>
        /// Each Vector2 is written as an element holding its public X and Y fields.
        /// </summary>
        public Vector2[] platform;
        public int type;
    }
    public class MiniEnemy {
        public int type;
        public Vector2 position;
        public int HP;
        public Vector2 position2;
        public int patrollerType;
        public int shootType;
        public bool shootDir;
        public int shootCooldown;
    }

    public class MiniSensorObject {
        public Vector2 position;

    }
    public class MiniThorn {
        public Vector2 position;
        public float width;
        public float height;
        public int type;
    }
    public class MiniSpike {
        public Vector2 position;
        /// <summary>
        /// XmlSerializer writes enum fields by member name, not by number, so renaming a member
        /// breaks saved levels.
        /// </summary>
        public SpikeState orientation;
        public int type;
    }
    public class MiniDecoration {
        public Vector2 position;
        /// <summary>
        /// Like orientation above, this enum is stored by member name.
        /// </summary>
        public DecType dtype;
    }
}
