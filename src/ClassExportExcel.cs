/*
 * Streams the workbook straight to the file with an XmlWriter. It writes a header with two shared
 * date styles, then one worksheet per table: a row of column names, then one row per data row.
 * Each cell's Data type comes from the value's runtime type, and the WriteEndElement calls close
 * Row, Table, Worksheet and Workbook in that order.
 */
using System;
using System.Data;
using System.Xml;

namespace Colposcopy
{
    /// <summary>
    /// Writes each table of a DataSet to a worksheet of an Excel 2003 XML workbook (SpreadsheetML),
    /// which Excel and LibreOffice open; DateTime columns are written as dates.
    /// </summary>
    public static class ClassExportExcel
    {
        /// <summary>
        /// Every element and attribute is written in this namespace, since SpreadsheetML reads its
        /// attributes namespaced too, as ss:Name or ss:Type.
        /// </summary>
        private const string ss = "urn:schemas-microsoft-com:office:spreadsheet";

        public static void ExportToExcelWithFormatDate(DataSet ds, string fileName)
        {
            using (XmlWriter w = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
            {
                w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                w.WriteStartElement("Workbook", ss);
                // Declaring the ss prefix on the root makes the namespaced attributes below come
                // out as ss:… instead of with a generated prefix.
                w.WriteAttributeString("xmlns", "ss", null, ss);
                w.WriteStartElement("Styles", ss);
                // The styles are declared once here, and date cells refer to them by the IDs "d"
                // and "dt".
                WriteStyle(w, "d", "yyyy-mm-dd");
                WriteStyle(w, "dt", "yyyy-mm-dd hh:mm:ss");
                w.WriteEndElement();
                foreach (DataTable dt in ds.Tables)
                {
                    w.WriteStartElement("Worksheet", ss);
                    w.WriteAttributeString("Name", ss, dt.TableName);
                    w.WriteStartElement("Table", ss);
                    w.WriteStartElement("Row", ss);
                    foreach (DataColumn dc in dt.Columns)
                        WriteCell(w, null, "String", dc.ColumnName);
                    w.WriteEndElement();
                    foreach (DataRow dr in dt.Rows)
                    {
                        w.WriteStartElement("Row", ss);
                        foreach (DataColumn dc in dt.Columns)
                        {
                            // The runtime type of the value picks the cell type. Numbers use the
                            // invariant culture, so 1.5 is written as "1.5" even where the locale
                            // writes 1,5.
                            object v = dr[dc];
                            // A null value writes an empty Cell with no Data, so the later values
                            // stay in their columns.
                            if (v is DBNull)
                                WriteCell(w, null, null, null);
                            else if (v is DateTime)
                            {
                                DateTime d = (DateTime)v;
                                // A value at exactly midnight gets the date-only style, and any
                                // other time, such as 14:30, gets the date-and-time style. The
                                // text is in ISO 8601 form with a 24-hour clock.
                                WriteCell(w, d.TimeOfDay == TimeSpan.Zero ? "d" : "dt", "DateTime", d.ToString("yyyy-MM-ddTHH:mm:ss.fff"));
                            }
                            else if (v is bool)
                                WriteCell(w, null, "Boolean", (bool)v ? "1" : "0");
                            else if (v is byte || v is short || v is int || v is long || v is decimal || v is float || v is double)
                                WriteCell(w, null, "Number", Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                            else
                                WriteCell(w, null, "String", v.ToString());
                        }
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        private static void WriteStyle(XmlWriter w, string id, string format)
        {
            w.WriteStartElement("Style", ss);
            w.WriteAttributeString("ID", ss, id);
            w.WriteStartElement("NumberFormat", ss);
            w.WriteAttributeString("Format", ss, format);
            w.WriteEndElement();
            w.WriteEndElement();
        }

        /// <summary>
        /// Adds StyleID only when a style is given. When the type is null, the Data element is left
        /// out, so the cell stays empty and the text is ignored.
        /// </summary>
        private static void WriteCell(XmlWriter w, string style, string type, string text)
        {
            w.WriteStartElement("Cell", ss);
            if (style != null)
                w.WriteAttributeString("StyleID", ss, style);
            if (type != null)
            {
                w.WriteStartElement("Data", ss);
                w.WriteAttributeString("Type", ss, type);
                w.WriteString(text);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }
}
