namespace CTPUI
{
    /// <summary>
    /// 报单类
    /// </summary>
    public class Order
    {
        public int Unfilled;//未成交数量
        public double Price;//价格
        public int Direction;//买卖
        /// <summary>
        /// Order state.
        /// </summary>
        public int OrderType;//状态
        /// <summary>
        /// refID, frontID and sessionID are kept together with sysID.
        /// </summary>
        public int refID;
        public string sysID;
        public int frontID;
        public int sessionID;
    }
    /// <summary>
    /// 持仓类
    /// </summary>
    public class Position
    {
        public int day;//交易日
        public double AveragePrice;//每笔价格
        public int Volume;//每笔数量
    }
}
