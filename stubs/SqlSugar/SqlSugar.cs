// 替代 SqlSugar ORM（此处无法获得）：只含本项目调用的成员，经 Microsoft.Data.Sqlite 在 SQLite 上执行；表名为类名，主键为自增 Id。
using System.Collections;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace SqlSugar
{
    public enum NavigateType { OneToOne, OneToMany }

    [AttributeUsage(AttributeTargets.Property)]
    public class Navigate : Attribute
    {
        public Navigate(NavigateType navigateType, string name)
        {
            NavigateType = navigateType;
            Name = name;
        }

        public NavigateType NavigateType { get; }
        public string Name { get; }
    }

    public class ConnectionConfig
    {
        public string ConnectionString { get; set; }
    }

    public class SqlSugarScope
    {
        private readonly AsyncLocal<SqliteTransaction> _tran = new();
        private readonly ConnectionConfig _config;

        public SqlSugarScope(ConnectionConfig config)
        {
            _config = config;
        }

        public SqlSugarScope CodeFirst => this;
        public SqlSugarScope Ado => this;

        public SugarQueryable<T> Queryable<T>() where T : class, new() => new(this);
        public SugarCommand<T> Insertable<T>(T entity) where T : class, new() => new(this, 'i', new List<T> { entity });
        public SugarCommand<T> Insertable<T>(List<T> entities) where T : class, new() => new(this, 'i', entities);
        public SugarCommand<T> Updateable<T>(T entity) where T : class, new() => new(this, 'u', new List<T> { entity });
        public SugarCommand<T> Deleteable<T>() where T : class, new() => new(this, 'd', new List<T>());
        public SugarCommand<T> Deleteable<T>(List<T> entities) where T : class, new() => new(this, 'd', entities);

        /// <summary>
        /// Columns are created without declared types, and an existing table is left unchanged.
        /// SqlSugar's InitTables maps property types to column types and adds missing columns.
        /// </summary>
        public void InitTables(params Type[] types)
        {
            foreach (var type in types)
                Run(cmd => Execute(cmd, $"CREATE TABLE IF NOT EXISTS [{type.Name}] (Id INTEGER PRIMARY KEY AUTOINCREMENT{string.Concat(Fields(type).Select(p => $", [{p.Name}]"))})"));
        }

        public void BeginTran()
        {
            var connection = new SqliteConnection(_config.ConnectionString);
            connection.Open();
            _tran.Value = connection.BeginTransaction();
        }

        public void CommitTran() => EndTran(true);

        public void RollbackTran() => EndTran(false);

        private void EndTran(bool commit)
        {
            var tran = _tran.Value;
            var connection = tran.Connection;
            _tran.Value = null;
            if (commit) tran.Commit(); else tran.Rollback();
            connection.Dispose();
        }

        internal TResult Run<TResult>(Func<SqliteCommand, TResult> work)
        {
            var tran = _tran.Value;
            var connection = tran?.Connection ?? new SqliteConnection(_config.ConnectionString);
            try
            {
                if (tran == null) connection.Open();
                using var cmd = connection.CreateCommand();
                cmd.Transaction = tran;
                return work(cmd);
            }
            finally
            {
                if (tran == null) connection.Dispose();
            }
        }

        internal static int Execute(SqliteCommand cmd, string sql, object entity = null)
        {
            cmd.CommandText = sql;
            cmd.Parameters.Clear();
            foreach (var p in entity == null ? Array.Empty<PropertyInfo>() : Columns(entity.GetType()))
                cmd.Parameters.AddWithValue("@" + p.Name, p.GetValue(entity) ?? DBNull.Value);
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Enums, Guids and other non-primitive types never become columns or parameters here,
        /// though SqlSugar maps them.
        /// </summary>
        internal static PropertyInfo[] Columns(Type type) => type.GetProperties().Where(p => p.CanWrite && IsSimple(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType)).ToArray();

        internal static IEnumerable<PropertyInfo> Fields(Type type) => Columns(type).Where(p => p.Name != "Id");

        private static bool IsSimple(Type t) => t.IsPrimitive || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);

        internal List<object> Load(Type type) => Run(cmd =>
        {
            cmd.CommandText = $"SELECT * FROM [{type.Name}]";
            var rows = new List<object>();
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                var row = Activator.CreateInstance(type);
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    var p = type.GetProperty(reader.GetName(i));
                    var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    var value = reader.GetValue(i);
                    if (value is not DBNull)
                        p.SetValue(row, t == typeof(bool) ? (long)value != 0 : t == typeof(DateTime) ? DateTime.Parse((string)value, CultureInfo.InvariantCulture) : Convert.ChangeType(value, t, CultureInfo.InvariantCulture));
                }
                rows.Add(row);
            }
            return rows;
        });

        internal void IncludeFirstLayer(IEnumerable rows, Type type)
        {
            foreach (var p in type.GetProperties().Where(p => p.IsDefined(typeof(Navigate))))
            {
                var nav = p.GetCustomAttribute<Navigate>();
                var one = nav.NavigateType == NavigateType.OneToOne;
                var target = one ? p.PropertyType : p.PropertyType.GetGenericArguments()[0];
                var others = Load(target);
                var fk = (one ? type : target).GetProperty(nav.Name);
                var id = (one ? target : type).GetProperty("Id");
                foreach (var row in rows)
                {
                    var matches = others.Where(o => one ? Equals(id.GetValue(o), fk.GetValue(row)) : Equals(fk.GetValue(o), id.GetValue(row)));
                    if (one)
                    {
                        p.SetValue(row, matches.FirstOrDefault());
                        continue;
                    }
                    var list = (IList)Activator.CreateInstance(p.PropertyType);
                    foreach (var o in matches) list.Add(o);
                    p.SetValue(row, list);
                }
            }
        }
    }

    public class SugarQueryable<T> where T : class, new()
    {
        private readonly SqlSugarScope _db;
        private readonly List<Func<T, bool>> _where = new();
        private bool _include;

        internal SugarQueryable(SqlSugarScope db)
        {
            _db = db;
        }

        /// <summary>
        /// The expression is compiled and applied in memory after ToList loads the whole table.
        /// SqlSugar translates it into a SQL WHERE clause instead.
        /// </summary>
        public SugarQueryable<T> Where(Expression<Func<T, bool>> expression)
        {
            _where.Add(expression.Compile());
            return this;
        }

        /// <summary>
        /// Navigation tables are read in full and matched by Id in memory, not queried for just the
        /// related rows as SqlSugar does.
        /// </summary>
        public SugarQueryable<T> IncludesAllFirstLayer()
        {
            _include = true;
            return this;
        }

        public List<T> ToList()
        {
            var rows = _db.Load(typeof(T)).Cast<T>().ToList();
            if (_include) _db.IncludeFirstLayer(rows, typeof(T));
            // 导航为空的行不匹配（同 SQL 联表）
            return rows.Where(x => _where.All(w =>
            {
                try { return w(x); } catch (NullReferenceException) { return false; }
            })).ToList();
        }

        /// <summary>
        /// Runs synchronously and returns a completed task, unlike SqlSugar's asynchronous query.
        /// </summary>
        public Task<List<T>> ToListAsync() => Task.FromResult(ToList());
    }

    public class SugarCommand<T> where T : class, new()
    {
        private readonly SqlSugarScope _db;
        private readonly char _kind;
        private readonly List<T> _rows;
        private object[] _ids;

        internal SugarCommand(SqlSugarScope db, char kind, List<T> rows)
        {
            _db = db;
            _kind = kind;
            _rows = rows;
            _ids = rows.Select(r => typeof(T).GetProperty("Id").GetValue(r)).ToArray();
        }

        public SugarCommand<T> In(params object[] ids)
        {
            _ids = ids;
            return this;
        }

        public int ExecuteReturnIdentity() => _db.Run(cmd =>
        {
            Execute(cmd);
            cmd.CommandText = "SELECT last_insert_rowid()";
            return Convert.ToInt32(cmd.ExecuteScalar());
        });

        public int ExecuteCommand() => _db.Run(Execute);

        private int Execute(SqliteCommand cmd)
        {
            var table = typeof(T).Name;
            var fields = SqlSugarScope.Fields(typeof(T)).Select(p => p.Name).ToList();
            if (_kind == 'd')
                return _ids.Sum(id => SqlSugarScope.Execute(cmd, $"DELETE FROM [{table}] WHERE Id={Convert.ToInt64(id)}"));
            var sql = _kind == 'i'
                ? $"INSERT INTO [{table}] ([{string.Join("],[", fields)}]) VALUES (@{string.Join(",@", fields)})"
                : $"UPDATE [{table}] SET {string.Join(",", fields.Select(f => $"[{f}]=@{f}"))} WHERE Id=@Id";
            return _rows.Sum(row => SqlSugarScope.Execute(cmd, sql, row));
        }
    }
}

namespace SqlSugar.Extensions
{
    public static class UtilExtensions
    {
        public static string ObjToString(this object value) => value?.ToString()?.Trim() ?? "";

        public static int ObjToInt(this object value) => int.TryParse(value.ObjToString(), out var result) ? result : 0;
    }
}
