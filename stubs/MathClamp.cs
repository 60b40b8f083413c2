// Stand-in for Math.Clamp (.NET Core 2.0+), which net48 lacks: the same clamping, as static extension members.
namespace System;

internal static class MathClampExtensions
{
    extension(Math)
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static long Clamp(long value, long min, long max) => value < min ? min : value > max ? max : value;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static double Clamp(double value, double min, double max) => value < min ? min : value > max ? max : value;
    }
}
