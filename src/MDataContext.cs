/*
 * Per-thread access point to the SOSSData context, plus a helper that runs a SQL command and
 * returns its rows. TakeData turns a parameter map into SQL parameters and adds the session user's
 * id when there is one. It then fills a DataSet table under the given name.
 */
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Configuration;
using SOSSData;

namespace EllaBex
{
    public class MDataContext : SOSSDataContext
    {
        /// <summary>
        /// ThreadStatic gives each thread its own instance, created on first use and reused by
        /// later requests on that thread.
        /// </summary>
        [System.ThreadStatic]
        static MDataContext _instance;

        public static MDataContext Instance
        {
            get { return _instance ?? (_instance = new MDataContext()); }
        }

        public MDataContext()
            : base(WebConfigurationManager.ConnectionStrings["EllaBex.Properties.Settings.SSOCONNECTION"].ConnectionString)
        {

        }


        public DataSet TakeData(string command, string name, Dictionary<string, object> parameters, CommandType commandType)
        {
            var datasource = new DataSet();
            var commandSql = new System.Data.SqlClient.SqlCommand(command, (System.Data.SqlClient.SqlConnection)Connection);

            commandSql.CommandType = commandType;

            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> obj in parameters)
                {
                    // Null and the empty string both go to SQL as DBNull, so the pages' "use all"
                    // values reach the procedure as NULL.
                    if (obj.Value == null)
                    {
                        commandSql.Parameters.AddWithValue(obj.Key, System.DBNull.Value);
                    }
                    else if (obj.Value == (object)string.Empty)
                    {
                        commandSql.Parameters.AddWithValue(obj.Key, System.DBNull.Value);
                    }
                    else
                    {
                        commandSql.Parameters.AddWithValue(obj.Key, obj.Value);
                    }

                }
            }

            // @User_Id is added to every command when a session user exists, so each procedure
            // called here has to declare it.
            if (HttpContext.Current.Session["user_authen"] != null)
            {
                var user = HttpContext.Current.Session["user_authen"] as MUser;
                if (user != null)
                {
                    commandSql.Parameters.AddWithValue("@User_Id", user.Id);
                }
            }


            var sda = new System.Data.SqlClient.SqlDataAdapter(commandSql);


            sda.Fill(datasource, name);
            return datasource;

        }


    }
}
