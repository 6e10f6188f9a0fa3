using System;

namespace QCloud.CosApi.Enums
{
    enum FolderPattern
    {
        File,
        Folder,
        Both
    }

    /// <summary>
    /// 插入功能号段
    /// </summary>
    static class Flag
    {
        /// <summary>
        /// 是否含有biz_attr属性 0无，1有
        /// </summary>
        public const Int32 FLAG_BIZ_ATTR = 0x0001;
        /// <summary>
        /// 是否含有用户自定义header 0无，1有
        /// </summary>
        public const Int32 FLAG_CUSTOMER_HEADER = 0x0040;

        /// <summary>
        /// 是否存在access权限 0私有峰值，1共有读
        /// </summary>
        public const Int32 FLAG_AUTHORITY = 0x0080;
    }
}

namespace QCloud.CosApi.Common
{
    /// <summary>
    /// HTTP的请求方法
    /// </summary>
    enum HttpMethod
    {
        Get,
        Post,
    }
}

namespace QCloud.CosApi.Enums
{
    /// <summary>
    /// insert_only的枚举值号段
    /// </summary>
    static class InsertOnly
    {
        /// <summary>
        /// 覆盖同名文件
        /// </summary>
        public const String INSERTONLY_0 = "0";

        /// <summary>
        /// 不覆盖同名文件
        /// </summary>
        public const String INSERTONLY_1 = "1";
    }
}
namespace QCloud.CosApi.Common
{
    /// <summary>
    /// insert_only的枚举值号段
    /// </summary>
    static class InsertOnly
    {
        /// <summary>
        /// 覆盖同名文件
        /// </summary>
        public const String INSERTONLY_0 = "0";

        /// <summary>
        /// 不覆盖同名文件
        /// </summary>
        public const String INSERTONLY_1 = "1";
    }
}

namespace QCloud.CosApi.Common
{
    /// <summary>
    /// 插入功能号段
    /// </summary>
    static class Flag
    {
        /// <summary>
        /// 是否含有biz_attr属性 0无，1有
        /// </summary>
        public const Int32 FLAG_BIZ_ATTR = 0x0001;
        /// <summary>
        /// 是否含有用户自定义header 0无，1有
        /// </summary>
        public const Int32 FLAG_CUSTOMER_HEADER = 0x0040;

        /// <summary>
        /// 是否存在access权限 0私有峰值，1共有读
        /// </summary>
        public const Int32 FLAG_AUTHORITY = 0x0080;

        /// <summary>
        /// 是否存在此字段访问链接返回403错误码 0无，1有。
        /// </summary>
        public const int FLAG_FORBID = 0x0100;
    }
}

namespace QCloud.CosApi.Common
{
    /// <summary>
    /// 切片大小
    /// </summary>
    static class SLICE_SIZE
    {
        public const Int32 SLIZE_SIZE_64K = 65536;
        public const Int32 SLIZE_SIZE_512K = 524288;
        public const Int32 SLIZE_SIZE_1M = 1048576;
        public const Int32 SLIZE_SIZE_2M = 2097152;
        public const Int32 SLIZE_SIZE_3M = 3145728;
    }
}
