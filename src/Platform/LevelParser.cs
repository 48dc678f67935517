/*
 * Builds square platform outlines from an XML level file; the constructor parses the file at once.
 * LoadLevelFile scans the document and hands the same reader to LoadLevel at each level element,
 * which reads nodes up to that level's closing tag, so the outer scan then continues past it. A
 * cursor moves one cell right for each character of a row's text, and each 'x' adds a square at
 * the cursor. Closing a row moves the cursor one cell down and back to the left edge.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml; 

namespace Physics.Platform
{
    /// <summary>
    /// Reads a level file and turns every 'x' in its rows into a square
    /// platform polygon.
    /// </summary>
    class LevelParser
    {
        /// <summary>
        /// Returns the parser's own list, not a copy, so changes made by a caller show up in later
        /// calls.
        /// </summary>
        public List<Vector2[]> getPlatforms()
        {
            return platforms;
        }

        private float mStartX;
        private float mStartY;

        private List<Vector2[]> platforms = new List<Vector2[]>();

        /// <summary>
        /// Cell size in world units, used for every square's size and every cursor step.
        /// </summary>
        private float mHeight = 0.5f;
        private float mWidth = 0.5f;

        public LevelParser(String file)
        {
            LoadLevelFile(file);
        }

        public void LoadLevelFile(String levelFile)
        {
            using XmlReader readers = XmlReader.Create(levelFile);

            while (readers.Read())
            {
                if (readers.NodeType == XmlNodeType.Element)
                {
                    String nodeName = readers.Name;
                    switch (nodeName)
                    {
                        case ("level"):
                            LoadLevel(readers);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void LoadLevel(XmlReader theReader)
        {
            // Local to each level element, so every level starts at the origin, but all squares go
            // into the same list.
            float baseX = 0;
            float baseY = 0;


            String elementName = String.Empty;
            while (theReader.Read())
            {
                if (theReader.NodeType == XmlNodeType.EndElement && theReader.Name.Equals("level", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                else if (theReader.NodeType == XmlNodeType.Element)
                {
                    elementName = theReader.Name;
                }
                else if (theReader.NodeType == XmlNodeType.EndElement)
                {
                    // elementName still holds the last opened element, so closing a row moves down
                    // one cell: with 0.5 cells, the third row starts at y = 1.0.
                    if (elementName == "row")
                    {
                        baseY += mHeight;
                        baseX = 0;
                    }
                }
                else if (theReader.NodeType == XmlNodeType.Text)
                {
                    if (elementName == "row")
                    {
                        string s = theReader.Value;
                        for (int i = 0; i < s.Length; i++)
                        {
                            if (s[i] == 'x')
                            {
                                // Corners start top-left and run to top-right, bottom-right,
                                // bottom-left. An 'x' at index 2 of the first row gives (1,0),
                                // (1.5,0), (1.5,0.5), (1,0.5).
                                this.platforms.Add(new Vector2[] {
                                    new Vector2(baseX, baseY),
                                    new Vector2(baseX + mWidth, baseY),
                                    new Vector2(baseX + mWidth, baseY + mHeight),
                                    new Vector2(baseX, baseY + mHeight) });
                            }
                            // Runs for every character, so any character other than 'x' leaves a
                            // gap one cell wide.
                            baseX += mWidth;
                        }
                    }
                }
            }
        }
    }
}
