namespace Sytazo.Paint.Inks.Hardware.SmartPen
{
    /// <summary>
    /// 智能笔类型
    /// <para>包含了智能笔SP01 SP05 SP05A SP06等</para>
    /// </summary>
    public enum SmartPenType
    {
        /// <summary>
        /// 没有连接上智能笔
        /// </summary>
        NotConnected = 0,

        /// <summary>
        /// 未知型号
        /// </summary>
        Unkown = 1,

        /// <summary>
        /// Zoread 智能笔SP01
        /// </summary>
        SP01 = 2,

        /// <summary>
        /// OptoFidelity 智能笔 SP05
        /// </summary>
        SP05 = 3,

        /// <summary>
        /// OptoFidelity 智能笔 SP05A
        /// </summary>
        SP05A = 4,

        /// <summary>
        /// OptoFidelity 智能笔 SP06
        /// </summary>
        SP06 = 5,

        /// <summary>
        /// prewriting 灵墨 笔
        /// </summary>
        SP08 = 6
    }
}
