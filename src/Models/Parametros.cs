/*
 * Row type stored through the SQLite library, holding UserName, UserPass, two permit strings and a
 * CalendarId.
 */
using SQLite;

namespace ELROLIN.Models
{
    public class Parametros
    {
        /// <summary>
        /// These attributes make Id the table key and let SQLite assign it on insert.
        /// </summary>
        [PrimaryKey,AutoIncrement]
        public int Id { get; set; }
        public string UserName { get; set; }
        public string UserPass { get; set; }
        public string HuellaPermit { get; set; }
        public string FaceIDPermit { get; set; }
        public string CalendarId { get; set; }
    }
}
