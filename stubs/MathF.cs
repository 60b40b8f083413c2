// Stand-in for System.MathF (.NET Core 2.0+), which net48 has only as an internal type: the float maths the code calls.
namespace System;

internal static class MathF
{
    public static float Min(float x, float y) => Math.Min(x, y);
}
