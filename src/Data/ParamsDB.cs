/*
 * Reads and saves the one Parametros row in a SQLite file. Each call opens its own connection on
 * the path given at construction, creates the table if it is missing, and closes the connection on
 * return.
 */
using ELROLIN.Models;
using SQLite;

namespace ELROLIN.Data
{
    public class ParamsDB
    {
        readonly string dbPath;

        public ParamsDB(string path)
        {
            dbPath = path;
        }

        public Parametros GetParamsDB()
        {
            using (var db = new SQLiteConnection(dbPath))
            {
                db.CreateTable<Parametros>();
                return db.Table<Parametros>().FirstOrDefault();
            }
        }

        public int SaveParamsDB(Parametros parametros)
        {
            using (var db = new SQLiteConnection(dbPath))
            {
                db.CreateTable<Parametros>();
                // An Id of 0 means the row is not stored yet, so it is inserted; any other Id
                // updates the row with that key.
                return parametros.Id == 0 ? db.Insert(parametros) : db.Update(parametros);
            }
        }
    }
}
