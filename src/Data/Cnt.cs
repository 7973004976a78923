/*
 * Keeps application-wide settings as public static fields: the local database file name, the login
 * address, and the FTP account and host. It also has one helper that turns a month name into its
 * number. The fields are mutable and shared, so a value assigned anywhere is seen by every later
 * reader.
 */
using System;

namespace ELROLIN.Data
{
    public class Cnt
    {
        public static string DbName = "ELROLIN.db3";
        public static string LoginUrl = "https://203.0.113.10:8107";

        public static string ftpUsr = "<FTP_USER>";
        public static string ftpPsw = "<FTP_PASSWORD>";
        public static string ftpHst = "ftp://203.0.113.20/";

        /// <summary>
        /// Upper-cases the input and compares it with each Spanish and English month name in turn,
        /// giving 1 to 12. For example "marzo" becomes "MARZO" and yields 3. A null month throws at
        /// the first ToUpper call.
        /// </summary>
        public static int NumberOfMonth(string month)
        {
            int n = 0;
            if(month.ToUpper() == "ENERO" || month.ToUpper() == "JANUARY"){
                n = 1;
            }
            else if(month.ToUpper() == "FEBRERO" || month.ToUpper() == "FEBRUARY")
            {
                n = 2;
            }
            else if (month.ToUpper() == "MARZO" || month.ToUpper() == "MARCH")
            {
                n = 3;
            }
            else if (month.ToUpper() == "ABRIL" || month.ToUpper() == "APRIL")
            {
                n = 4;
            }
            else if (month.ToUpper() == "MAYO" || month.ToUpper() == "MAY")
            {
                n = 5;
            }
            else if (month.ToUpper() == "JUNIO" || month.ToUpper() == "JUNE")
            {
                n = 6;
            }
            else if (month.ToUpper() == "JULIO" || month.ToUpper() == "JULY")
            {
                n = 7;
            }
            else if (month.ToUpper() == "AGOSTO" || month.ToUpper() == "AUGUST")
            {
                n = 8;
            }
            else if (month.ToUpper() == "SEPTIEMBRE" || month.ToUpper() == "SEPTEMBER")
            {
                n = 9;
            }
            else if (month.ToUpper() == "OCTUBRE" || month.ToUpper() == "OCTOBER")
            {
                n = 10;
            }
            else if (month.ToUpper() == "NOVIEMBRE" || month.ToUpper() == "NOVEMBER")
            {
                n = 11;
            }
            else if (month.ToUpper() == "DICIEMBRE" || month.ToUpper() == "DECEMBER")
            {
                n = 12;
            }

            // n stays 0 when no name matches, as with an abbreviation such as "Jan" or a name with
            // surrounding spaces.
            return n;

        }

    }

}
