namespace PointGame24
{
    /// <summary>
    /// One step of a generator's solution: the slots (or -1 / -2 markers for earlier results) it
    /// combines and the operation.
    /// </summary>
    public struct CalculateRecord
    {
        public int index1;
        public int index2;
        public OperationType type;
        public bool isUseFirst;
    }
}
