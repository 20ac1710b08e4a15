using System;

namespace Sytazo.SEP.Foundation.CloudResource
{
    /// <summary>
    /// 资源查询范围
    /// </summary>
    [Flags]
    public enum ResourceRange
    {
        /// <summary>
        /// 个人
        /// </summary>
        Personal = 0x1,
        /// <summary>
        /// 学校
        /// </summary>
        School = 0x2,
        /// <summary>
        /// 云库
        /// </summary>
        Cloud = 0x4,
        /// <summary>
        /// 全部
        /// </summary>
        All = 0x07
    }
}
