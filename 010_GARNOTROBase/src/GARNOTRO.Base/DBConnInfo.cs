/*
 * Carries database login settings (user, password, data source, connect string, OS-authentication
 * flag) as public mutable fields; the parameterless constructor leaves the strings null and the
 * flag false.
 */
namespace GARNOTRO.Base
{
    public class DBConnInfo
    {
        public DBConnInfo()
        {
        }

        /// <summary>
        /// Omitting the last argument leaves OS authentication off.
        /// </summary>
        public DBConnInfo(string user, string password, string datasource, string connectString, bool useOSAuthentication = false)
        {
            this.user = user;
            this.password = password;
            this.datasource = datasource;
            this.connectString = connectString;
            this.useOSAuthentication = useOSAuthentication;
        }

        public string user;
        public string password;
        public string datasource;
        public string connectString;
        public bool useOSAuthentication;
    }
}
