using System;

namespace Sytazo.SEP.Foundation.CloudResource
{
    /// <summary>
    /// 资源类型
    /// </summary>
    [Flags]
    public enum ResourceType
    {
        /// <summary>
        /// 素材
        /// </summary>
        Material = 0x1,
        /// <summary>
        /// 课件
        /// </summary>
        Courseware = 0x2,
        /// <summary>
        /// 题目
        /// </summary>
        Question = 0x4,
        /// <summary>
        /// 微课
        /// </summary>
        WeiKe = 0x8,
        /// <summary>
        /// 全部资源
        /// </summary>
        All = 0x0F
    }
}
