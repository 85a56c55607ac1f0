using System;
using System.Linq;

namespace YFAPI.ADV
{
    /// <summary>
    /// How the turns of one ad kind are shared among the networks.
    /// </summary>
    [Serializable]
    public class AdvRate
    {
        public AdvType advType;
        public AdvItem[] advItems;

        /// <summary>
        /// All the turns of one round: the items' playCounts added.
        /// </summary>
        public int sum
        {
            get { return advItems.Sum(item => item.playCount); }
        }
    }
}
