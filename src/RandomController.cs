using System;

namespace Physics {
    /*
     * RandomController
     * 
     * Static class that returns a random number.
     */
    public static class RandomController {
        private static Random generator = new Random();

        // RandomController.Int(int min, int max)
        // Returns a random number in the range [min, max]
        public static int Int(int min, int max) {
            // Next excludes its upper bound, so max + 1 makes max reachable; max equal to
            // int.MaxValue would overflow.
            return generator.Next(min, max + 1);
        }

        // RandomController.Double(double min, double max)
        // Returns a random number in the range [min, max]
        public static double Double(double min, double max) {
            // NextDouble is below 1, so max itself is never returned; min 2, max 4 gives values in
            // [2, 4).
            return generator.NextDouble() * (max - min) + min;
        }

    }
}
