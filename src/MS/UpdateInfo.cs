/*
 * Holds the data that describes an available update: version, download URL, MD5, size in bytes,
 * change log and a force flag.
 */
namespace MS
{
    public class UpdateInfo
    {
        public string Version { get; set; } // 版本号
        public string DownloadUrl { get; set; } // 安装包下载地址
        public string FileMd5 { get; set; } // 文件MD5校验码
        public long FileSize { get; set; } // 文件大小(字节)
        public string UpdateLog { get; set; } // 本次更新日志
        public bool ForceUpdate { get; set; } // 本次更新是否强制更新
    }
}
