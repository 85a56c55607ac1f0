namespace PointGame24
{
    /// <summary>
    /// One leaderboard row: rank, count (levels passed or matches won), name and avatar address.
    /// </summary>
    public class RankItem
    {
        public int rankIndex;
        public int passCount;
        public string userName;
        public string headUrl;
    }
}
