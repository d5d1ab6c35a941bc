// Stand-in for the Crystal Reports web viewer: renders the report it is given as plain HTML,
// the report file's name, each parameter with its value, and each table with its rows.
using System;
using System.Data;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : WebControl
    {
        static readonly CultureInfo Culture = CultureInfo.GetCultureInfo("en-GB");

        public object ReportSource { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            var report = ReportSource as ReportDocument;
            // In this stub, a ReportSource that is not a ReportDocument renders nothing, whereas
            // the Crystal viewer also accepts a report file's path.
            if (report == null)
                return;
            writer.Write("<h3 class=\"report-name\">{0}</h3>", Encode(report.FileName));
            writer.Write("<dl class=\"report-parameters\">");
            foreach (var parameter in report.Parameters)
                writer.Write("<dt>{0}</dt><dd>{1}</dd>", Encode(parameter.Key), Encode(Text(parameter.Value)));
            writer.Write("</dl>");
            if (report.DataSource == null)
                return;
            foreach (DataTable table in report.DataSource.Tables)
            {
                writer.Write("<table class=\"report-table\" data-name=\"{0}\" border=\"1\"><tr>", Encode(table.TableName));
                foreach (DataColumn column in table.Columns)
                    writer.Write("<th>{0}</th>", Encode(column.ColumnName));
                writer.Write("</tr>");
                foreach (DataRow row in table.Rows)
                {
                    writer.Write("<tr>");
                    foreach (var cell in row.ItemArray)
                        writer.Write("<td>{0}</td>", Encode(Text(cell)));
                    writer.Write("</tr>");
                }
                writer.Write("</table>");
            }
        }

        static string Text(object value)
        {
            return Convert.ToString(value, Culture);
        }

        static string Encode(string text)
        {
            return System.Web.HttpUtility.HtmlEncode(text);
        }
    }
}
