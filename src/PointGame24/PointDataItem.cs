namespace PointGame24
{
    /// <summary>
    /// One puzzle: its four numbers and a formula that makes 24 with them.
    /// </summary>
    public class PointDataItem
    {
        public int[] numbers;
        public string tip;
    }
}
