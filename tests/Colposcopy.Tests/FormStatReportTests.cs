/*
 * Builds FormStatReport under the Thai culture, whose default calendar counts Buddhist-era years,
 * and checks that its range strings still carry the Gregorian month and year.
 */
using System;
using System.Globalization;
using System.Threading;
using Colposcopy;
using Xunit;

public class FormStatReportTests
{
    [Fact]
    public void RangeStringsAreMonthSlashGregorianYear()
    {
        CultureInfo old = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
        // The culture is restored in finally, so later tests on this thread format dates as
        // before.
        try
        {
            using (var f = new FormStatReport(new DateTime(2023, 3, 15), new DateTime(2024, 12, 2)))
            {
                // Mainform's statistic report menu splits on '/': index 0 the month, index 1 the year.
                Assert.Equal(new[] { "3", "2023" }, f.startDate.Split('/'));
                Assert.Equal(new[] { "12", "2024" }, f.endDate.Split('/'));
                Assert.True(f.selectAllVisit);
            }
        }
        finally { Thread.CurrentThread.CurrentCulture = old; }
    }
}
