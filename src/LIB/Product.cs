/*
 * Locates the add-in's family library as a Family folder beside the loaded assembly, recomputed on
 * each access, and names a fixed Revit version string.
 */
using System.IO;

namespace WelviVio.LIB
{
    public static class Product
    {
        /// <summary>
        /// 族库目录：插件程序集旁的Family文件夹
        /// </summary>
        public static string FamilyLocation =>
            Path.Combine(Path.GetDirectoryName(typeof(Product).Assembly.Location), "Family");
    }

    public static class RevitVersion
    {
        /// <summary>
        /// 插件对应的Revit版本，族库按版本分文件夹
        /// </summary>
        public static string Version => "2021";
    }
}
