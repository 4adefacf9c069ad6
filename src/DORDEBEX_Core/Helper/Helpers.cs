/*
 * Static helpers shared by the services: colored console output, Newtonsoft serialization, and two
 * process-wide SqlSugar scopes with a factory and an entity-type finder.
 */
using DORDEBEX_Model;
using Newtonsoft.Json;
using SqlSugar;

namespace DORDEBEX_Core.Helper
{
    public static class ConsoleHelper
    {
        private static void WriteColorLine(string text, ConsoleColor color)
        {
            Console.ForegroundColor = color;
            Console.WriteLine(text);
            // ResetColor runs after each line, so later console output does not keep the color.
            Console.ResetColor();
        }

        public static void WriteErrorLine(string text, ConsoleColor color) => WriteColorLine(text, color);

        public static void WriteSuccessLine(string text, ConsoleColor color) => WriteColorLine(text, color);

        public static void WriteInfoLine(string text, ConsoleColor color) => WriteColorLine(text, color);
    }

    public static class UtilConvert
    {
        public static string Serialize(object value) => JsonConvert.SerializeObject(value);
    }

    public static class SqlSugarHelper
    {
        /// <summary>
        /// Both are static and settable, so every reader sees the scope assigned last; each stays
        /// null until it is set.
        /// </summary>
        public static SqlSugarScope DbWMS { get; set; }
        public static SqlSugarScope DbWCS { get; set; }

        public static SqlSugarScope Create(string connectionString) => new(new ConnectionConfig { ConnectionString = connectionString });

        /// <summary>
        /// Matches the namespace exactly, and only in BaseEntity's assembly. Types in nested
        /// namespaces, and BaseEntity itself, are left out.
        /// </summary>
        public static Type[] EntityTypes(string nameSpace) => typeof(BaseEntity).Assembly.GetTypes().Where(t => t.Namespace == nameSpace && t.IsSubclassOf(typeof(BaseEntity))).ToArray();
    }
}
