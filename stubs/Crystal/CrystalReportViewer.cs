// SKELETON stand-in for Crystal Reports' viewer: to be written
namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : System.Windows.Forms.Control { }
}
