/*
 * A script-callable web service that returns the agent, car type, site and state lists as JSON for
 * client pickers. Each method fetches a list from the shared data context, projects every row to a
 * Value and Label pair, and serializes it with Json.NET. Agents and car types use their numeric Id
 * as text, while sites and states use their Code.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.ComponentModel;
using SOSSData;
using Newtonsoft.Json;


namespace EllaBex
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class SydavanDataWebService : System.Web.Services.WebService
    {  
        /// <summary>
        /// This allows HTTP GET with a JSON response. Because the method returns text that is
        /// already serialized, a script client receives a JSON string inside the service's response
        /// and must parse it again.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true, ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = true)]
        public string RetrieveAgents()
        {
            List<Party> Result = MDataContext.Instance.GetAgents();

            // Id is converted to text so every list's Value is a string, matching the Code-based
            // site and state lists.
            var items = Result.Select(rw => new { Value = rw.Id.ToString(), Label = rw.Name }).ToList();

            return Newtonsoft.Json.JsonConvert.SerializeObject(items);
        }

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true, ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = true)]
        public string RetrieveCarTyp()
        {
            List<CarType> Result = MDataContext.Instance.GetCarTyps();

            var items = Result.Select(rw => new { Value = rw.Id.ToString(), Label = rw.Name }).ToList();

            return Newtonsoft.Json.JsonConvert.SerializeObject(items);
        }

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true, ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = true)] 
        public string RetrieveSites()
        {
            List<Site> Result = MDataContext.Instance.GetSites();

            var items = Result.Select(rw => new { Value = rw.Code, Label = rw.Name }).ToList();

            return Newtonsoft.Json.JsonConvert.SerializeObject(items);
        }

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true, ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = true)]
        public string RetrieveStates()
        {
            List<State> Result = MDataContext.Instance.GetStates();

            var items = Result.Select(rw => new { Value = rw.Code, Label = rw.Name }).ToList();

            return Newtonsoft.Json.JsonConvert.SerializeObject(items);
        }
    }
}
