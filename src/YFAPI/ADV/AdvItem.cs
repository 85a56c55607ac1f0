using System;

namespace YFAPI.ADV
{
    /// <summary>
    /// One network's share of an ad kind's turns.
    /// </summary>
    [Serializable]
    public class AdvItem
    {
        public AdvManufacturer advManufacturer;
        public int playCount;
    }
}
