/*
 * Runs each list-page scenario end to end. A test fills candidateDetails and the Resumes or Visas
 * folders through Browser, loads or posts back the page, then checks the returned HTML, headers,
 * files, error log or table. All tests share one database and site folder, so they rely on Browser
 * turning off parallel runs and on Rows emptying the table first. Guid file names keep runs from
 * clashing on disk.
 */
using System.IO.Compression;
using System.Text.RegularExpressions;
using Npgsql;
using Xunit;

public class CandidateListTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets its own client and page
    /// state.
    /// </summary>
    readonly Browser browser = new Browser();

    /// <summary>
    /// Ordinal comparison keeps the position checks in the ordering tests free of culture rules.
    /// </summary>
    static int IndexOf(string html, string text) => html.IndexOf(text, StringComparison.Ordinal);

    [Fact]
    public async Task ListShowsNewestFirstWithVisaTextAndResumeOnlyWhenOnDisk()
    {
        string resume = Guid.NewGuid() + ".txt";
        Browser.File("Resumes", resume);
        // Bob has the later modifiedDate, so the default modifiedDate-descending sort lists him
        // first. His "XX" visa code is expected to read N/A, and his resume file is not on disk.
        Browser.Rows(new { firstName = "Ann", visaStatus = "USC", isCvUploaded = true, cvUploadedFilename = resume, modifiedDate = new DateTime(2026, 1, 1) },
                     new { firstName = "Bob", visaStatus = "XX", isCvUploaded = true, cvUploadedFilename = "absent.txt", modifiedDate = new DateTime(2026, 1, 2) });
        await browser.Get();

        Assert.True(IndexOf(browser.Html, "Bob") < IndexOf(browser.Html, "Ann"));
        Assert.Contains(">US Citizen</a>", browser.Html);
        Assert.Contains(">N/A</a>", browser.Html);
        // Only Ann's resume exists, so exactly one resume link is drawn.
        Assert.Single(Regex.Matches(browser.Html, "lbResume"));
        Assert.Contains("href=\"/Resumes/" + resume + "\"", browser.Html);
        Assert.DoesNotContain("No record found", browser.Html);
    }

    [Fact]
    public async Task EmptyListShowsNoRecordFoundAndNoPager()
    {
        // With no rows given, Rows only empties the table.
        Browser.Rows();
        await browser.Get();

        Assert.Contains("No record found", browser.Html);
        Assert.DoesNotContain("pgrCandidateList", browser.Html);
    }

    [Fact]
    public async Task SearchMatchesPartOfTheNameInAnyCaseFromPageOne()
    {
        // Eleven Rowan rows plus Bob fill two pages at the default size of 10.
        Browser.Rows(Enumerable.Range(0, 11).Select(i => (object)new { firstName = "Rowan" + i, lastName = "Zed" }).Append(new { firstName = "Bob", lastName = "Lee" }).ToArray());
        await browser.Get();
        // Moving to page 2 first checks that a new search starts again from page one. That page
        // holds 10 of the 11 Rowan matches.
        await browser.Post(browser.Link("lbPage"));
        // Upper-case "OWA" still matches "Rowan", because the query lowers both sides and strpos
        // accepts any position.
        await browser.Post("", ("txtSearch", "OWA"), ("btnSearch", "Search"));

        Assert.Equal(10, Regex.Matches(browser.Html, "Rowan").Count);
        Assert.DoesNotContain("Bob", browser.Html);
    }

    [Fact]
    public async Task SearchFilterRules()
    {
        Browser.Rows(new { firstName = "Quinn", visaStatus = "USC", isHotList = true },
                     new { firstName = "Vera", visaStatus = "GC", isActive = false });
        await browser.Get();
        Assert.Contains("Quinn", browser.Html);
        // Vera is inactive and hidden on first load, so the active-only box starts checked.
        Assert.DoesNotContain("Vera", browser.Html);

        // Unchecked flags and empty boxes match all.
        await browser.Post("", ("chkIsActive", null), ("btnSearch", "Search"));
        Assert.Contains("Quinn", browser.Html);
        Assert.Contains("Vera", browser.Html);

        await browser.Post("", ("chkIsActive", null), ("ddlVisaStatus", "GC"), ("btnSearch", "Search"));
        Assert.DoesNotContain("Quinn", browser.Html);
        Assert.Contains("Vera", browser.Html);

        // An empty visa status matches all rows again, and the hot-list box keeps only Quinn.
        await browser.Post("", ("chkIsActive", null), ("ddlVisaStatus", ""), ("chkIsHotList", "on"), ("btnSearch", "Search"));
        Assert.Contains("Quinn", browser.Html);
        Assert.DoesNotContain("Vera", browser.Html);
    }

    [Fact]
    public async Task SortByNameDescendingThenAscending()
    {
        Browser.Rows(new { firstName = "Bob" }, new { firstName = "Cy" }, new { firstName = "Ann" });
        await browser.Get();

        // The first click on the name header sorts descending (Cy, Bob, Ann) and replaces the
        // modified-date arrow with the name-down arrow.
        await browser.Post(browser.Link("lbSortName"));
        Assert.True(IndexOf(browser.Html, "Cy") < IndexOf(browser.Html, "Bob") && IndexOf(browser.Html, "Bob") < IndexOf(browser.Html, "Ann"));
        Assert.Contains("imgNameDown", browser.Html);
        Assert.DoesNotContain("imgNameUp", browser.Html);
        Assert.DoesNotContain("imgModifiedDate", browser.Html);

        await browser.Post(browser.Link("lbSortName"));
        Assert.True(IndexOf(browser.Html, "Ann") < IndexOf(browser.Html, "Bob") && IndexOf(browser.Html, "Bob") < IndexOf(browser.Html, "Cy"));
        Assert.Contains("imgNameUp", browser.Html);
        Assert.DoesNotContain("imgNameDown", browser.Html);
    }

    [Fact]
    public async Task PagerShowsAPageThenPagesOfTheChosenSize()
    {
        Browser.Rows(Enumerable.Range(0, 12).Select(i => (object)new { firstName = "Row" + i, modifiedDate = new DateTime(2026, 1, 1).AddDays(i) }).ToArray());
        await browser.Get();
        // Each shown row has one lbDisable link, so counting them counts rows: 10 on the default
        // first page.
        Assert.Equal(10, Regex.Matches(browser.Html, "\\$lbDisable&").Count);

        // The current page's link is disabled and has no postback, so the first lbPage link found
        // leads to page 2. With 12 rows newest first, Row11 to Row2 fill page 1 and Row1 and Row0
        // remain.
        await browser.Post(browser.Link("lbPage"));
        Assert.Equal(2, Regex.Matches(browser.Html, "\\$lbDisable&").Count);
        // The trailing space keeps Row10 and Row11 from matching.
        Assert.Contains("Row1 ", browser.Html);

        // At size 25 all 12 rows fit on one page.
        await browser.Post("pgrCandidateList$ddlPageSize", ("pgrCandidateList$ddlPageSize", "25"));
        Assert.Equal(12, Regex.Matches(browser.Html, "\\$lbDisable&").Count);
    }

    [Fact]
    public async Task DisableMakesTheRowInactiveByTheSignedInAdmin()
    {
        int appId = Browser.Rows(new { firstName = "Ann" })[0];
        await browser.Get();
        await browser.Post(browser.Link("lbDisable"));

        Assert.Contains("Resource has been disabled successfully", browser.Html);
        Assert.Contains("No record found", browser.Html);
        using var connection = Browser.Database();
        var command = new NpgsqlCommand("SELECT isActive, modifiedBy FROM candidateDetails WHERE appId = @appId", connection);
        command.Parameters.AddWithValue("appId", appId);
        using var reader = command.ExecuteReader();
        reader.Read();
        Assert.False(reader.GetBoolean(0));
        // The update must record the signed-in admin, expected to be id 1, as modifiedBy.
        Assert.Equal(1, reader.GetInt32(1));
    }

    [Fact]
    public async Task DeleteRemovesTheRowAndItsFilesAndBearsAbsentFiles()
    {
        string resume = Browser.File("Resumes", Guid.NewGuid() + ".txt"), visa = Browser.File("Visas", Guid.NewGuid() + ".txt");
        // Ann is newer, so the first delete link removes her and her two files. Bob's files are
        // absent, and deleting him must still succeed.
        Browser.Rows(new { firstName = "Ann", isCvUploaded = true, cvUploadedFilename = Path.GetFileName(resume), visaFilename = Path.GetFileName(visa), modifiedDate = new DateTime(2026, 1, 2) },
                     new { firstName = "Bob", isCvUploaded = true, cvUploadedFilename = "absent.txt", visaFilename = "absent.txt", modifiedDate = new DateTime(2026, 1, 1) });
        await browser.Get();

        await browser.Post(browser.Link("lbDelete"));
        Assert.Contains("Resource has been deleted successfully", browser.Html);
        Assert.DoesNotContain("Ann", browser.Html);
        Assert.False(File.Exists(resume) || File.Exists(visa));

        await browser.Post(browser.Link("lbDelete"));
        Assert.Contains("Resource has been deleted successfully", browser.Html);
        Assert.Contains("No record found", browser.Html);
    }

    [Fact]
    public async Task VisaStatusDownloadsTheVisaFilesAsAZip()
    {
        // Browser.File writes each file's own name as its content.
        string first = Path.GetFileName(Browser.File("Visas", Guid.NewGuid() + ".txt")), second = Path.GetFileName(Browser.File("Visas", Guid.NewGuid() + ".pdf"));
        // The visa field holds several file names joined by '|'.
        Browser.Rows(new { firstName = "Ann", lastName = "Lee", visaFilename = first + "|" + second });
        await browser.Get();
        await browser.Post(browser.Link("lbVisaStatus"));

        // The zip is named from the first and last name followed by "-visa.zip".
        Assert.Equal("Ann_Lee-visa.zip", browser.Response.Content.Headers.ContentDisposition.FileName);
        using var zip = new ZipArchive(await browser.Response.Content.ReadAsStreamAsync());
        // Entries keep the order of the names in the visa field.
        Assert.Equal(new[] { first, second }, zip.Entries.Select(entry => entry.Name));
        Assert.Equal(second, new StreamReader(zip.Entries[1].Open()).ReadToEnd());
    }

    [Fact]
    public async Task VisaNameOutsideTheVisaFolderGivesNoZipButALogEntry()
    {
        // The leading "../" points the name out of the visa folder.
        string name = "../" + Guid.NewGuid() + ".txt";
        Browser.Rows(new { firstName = "Ann", visaFilename = name });
        await browser.Get();
        await browser.Post(browser.Link("lbVisaStatus"));

        // Instead of an attachment, the page itself comes back.
        Assert.Null(browser.Response.Content.Headers.ContentDisposition);
        Assert.Contains("<html", browser.Html);
        Assert.Contains("File is outside of the directory: " + name, File.ReadAllText(Path.Combine(Browser.SiteDir, "logs/error.log")));
    }

    [Fact]
    public async Task EmailButtonSendsTheCheckedRows()
    {
        int[] appIds = Browser.Rows(new { firstName = "Ann" }, new { firstName = "Bob" }, new { firstName = "Cy" });
        await browser.Get();
        // Two of the three rows are checked, and Bob is left out.
        await browser.Post("", ("rptCandidateList$ctl01$chkListItem", "on"), ("rptCandidateList$ctl03$chkListItem", "on"), ("btnEmail", "Email"));

        // The client does not follow redirects, so the Location header can be read. It lists the
        // checked appIds, comma-separated, Cy's before Ann's.
        Assert.Equal("/sendEmails.aspx?appIds=" + appIds[2] + "," + appIds[0], browser.Response.Headers.Location.OriginalString);
    }
}
