// Stand-in for UIToolkit's Easing: the easing curves the game calls, t in 0..1 mapped to 0..1.
public static class Easing
{
    public static class Linear
    {
        public static float easeIn(float t) { return t; }
    }

    public static class Quartic
    {
        public static float easeOut(float t) { t -= 1f; return 1f - t * t * t * t; }

        /// <summary>Slow start and end: 8t^4 up to the middle, mirrored after it.</summary>
        public static float easeInOut(float t)
        {
            if (t < 0.5f) return 8f * t * t * t * t;
            t -= 1f;
            return 1f - 8f * t * t * t * t;
        }
    }
}
