/*
 * Opens or creates a per-user SQLite database called data.db3 and brings its schema up to the
 * version held in newVersion. The file lives under the local application data folder, in a
 * subfolder named after the entry assembly. The constructor builds the paths, points
 * DbHelperSQLite at the file, reads the stored version with GetVersion and hands it to OnUpgrade.
 * A missing file reads as version 0, which routes to OnCreate to build the Path and Version
 * tables. An existing file reports the newest row of its Version table.
 */
using System;
using System.IO;
using DBUtility;
using System.Data.SQLite;

namespace TelmeRa
{
    /// <summary>
    /// 数据库类
    /// </summary>
    public class SQLiteOpenHelper
    {
        /// <summary>
        /// Full path of the database file; path is its folder. The constructor sets both, and it
        /// must do so before GetVersion or OnCreate runs.
        /// </summary>
        private string strFileName;
        private string path;
        private String UserPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
        string productName = Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
        /// <summary>
        /// Schema version this code writes into a new database and upgrades toward; oldVersion
        /// holds what GetVersion found.
        /// </summary>
        private int newVersion = 1;
        private int oldVersion = 0;
        /// <summary>
        /// 初始化实例
        /// </summary>
        public SQLiteOpenHelper()
        {
            UserPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            productName = Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
            strFileName = UserPath + "\\" + productName + "\\data.db3";
            path = UserPath + "\\" + productName;
            // Set before GetVersion because GetVersion reads through DbHelperSQLite and needs this
            // connection string to reach the file.
            DbHelperSQLite.connectionString = string.Format("Data Source={0};Version=3;", strFileName);
            oldVersion=GetVersion();
            OnUpgrade(oldVersion);
            System.Diagnostics.Debug.WriteLine(string.Format("oldVersion:{0},newVersion:{1}", oldVersion, newVersion));
        }
        /// <summary>
        /// 获取当前版本
        /// </summary>
        /// <returns></returns>
        public int GetVersion()
        {
            // Stays 0 when no database file exists, which makes OnUpgrade create it.
            int ver = 0;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            if (!File.Exists(strFileName)) return ver;
            // Ordered by ID descending so the first row read is the most recently inserted
            // version.
            string query = "select * from Version Order by ID desc";
            try
            {
                SQLiteDataReader reader = DbHelperSQLite.ExecuteReader(query);
                if (reader.Read())
                {
                    ver = (int)reader["Version"];
                }
                reader.Close();
            }
            catch (System.Exception ex)
            {
                // Any failure while reading the version, such as a file with no Version table, is
                // treated as a version 1 database: the table is created and a row holding 1 is
                // inserted.
                string sql = "CREATE TABLE if not exists Version (ID INTEGER PRIMARY KEY AUTOINCREMENT,Version INT NOT NULL)";
                DbHelperSQLite.ExecuteSql(sql);
                string ssql = string.Format("Insert into Version (Version) values ({0})", 1);
                DbHelperSQLite.ExecuteSql(ssql);
                ver = 1;
            }

            return ver;

        }
        /// <summary>
        /// 当数据库被创建
        /// </summary>
        public void OnCreate()
        {
            try
            {
                if (!File.Exists(strFileName))
                {
                    Directory.CreateDirectory(path);

                    // Creates the empty file. A separate connection on it then builds the Path
                    // table, with a name, path, integer type and time per entry, and the Version
                    // table.
                    SQLiteConnection.CreateFile(strFileName);

                    SQLiteConnection cnn = null;

                    cnn = new SQLiteConnection(string.Format("Data Source={0};Version=3;", strFileName));

                    cnn.Open();

                    string sql = "CREATE TABLE Path (ID INTEGER PRIMARY KEY AUTOINCREMENT,Name Text NOT NULL,Path Text NOT NULL,Type Int NOT NULL,Time DATETIME)";

                    SQLiteCommand cmd = new SQLiteCommand(sql, cnn);

                    cmd.ExecuteNonQuery();

                    string version = "CREATE TABLE if not exists Version (ID INTEGER PRIMARY KEY AUTOINCREMENT,Version INT NOT NULL)";

                    SQLiteCommand vCommand = new SQLiteCommand(version, cnn);

                    vCommand.ExecuteNonQuery();

                    cmd.Dispose();
                    vCommand.Dispose();
                    cnn.Close();

                    // Records newVersion as the first row, which GetVersion reads on later starts.
                    string vsql = string.Format("Insert into Version (Version) values ({0})", newVersion);

                    DbHelperSQLite.ExecuteSql(vsql);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

        }

       
        /// <summary>
        /// 当更新的时候
        /// </summary>
        public void OnUpgrade(int oldVersion)
        {
            // Each case upgrades from version i. With oldVersion 0 and newVersion 1, case 0 builds
            // the full current schema, so i is set to newVersion and the loop ends. With
            // oldVersion 1 the loop does not run.
            for (int i = oldVersion; i < newVersion; i++)
            {
                switch (i)
                {
                    case 0:
                        OnCreate();
                        i = newVersion;
                        break;
                }
            }          
        }

        /// <summary>
        /// 版本号
        /// </summary>
        /// <param name="ver"></param>
        public void setVersion(int ver)
        {
            // There is no WHERE clause, so every row in Version receives the new number.
            string vsql = string.Format("update Version Set Version = {0}",ver);
            DbHelperSQLite.ExecuteSql(vsql);
        }
    }
}
