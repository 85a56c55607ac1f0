namespace PointGame24
{
    /// <summary>
    /// The four operations, then NULL for none chosen. The order indexes the operations arrays of
    /// the puzzle generators.
    /// </summary>
    public enum OperationType
    {
        Add,
        Reduce,
        Multiplication,
        division,
        NULL
    }

    /// <summary>
    /// Online difficulty, in the order of GameStartTipPanel's DiffcultyStr and of the rows of
    /// OnlineData.
    /// </summary>
    public enum DiffcultyType
    {
        Easy,
        Normal,
        Harder,
        Hard,
        Hell
    }

    /// <summary>
    /// A level's state in the level grid.
    /// </summary>
    public enum GateMsg
    {
        Pass,
        Lock,
        UnLockAndUnPass
    }
}
