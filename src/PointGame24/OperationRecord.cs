namespace PointGame24
{
    /// <summary>
    /// One merge made by the player: the two buttons and the fractions they held, kept for undo.
    /// </summary>
    public struct OperationRecord
    {
        public int buttonIndexFirst;
        public int buttonIndexSecond;
        public int upFirst;
        public int downFirst;
        public int upSecond;
        public int downSecond;
    }
}
