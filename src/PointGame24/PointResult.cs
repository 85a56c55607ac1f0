namespace PointGame24
{
    /// <summary>
    /// A merge's result as a fraction up/down, and the button it goes to.
    /// </summary>
    public struct PointResult
    {
        public int up;
        public int down;
        public int index;
    }
}
