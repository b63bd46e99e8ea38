using System.Net;
using System.Text.RegularExpressions;
using Npgsql;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the running site (start.sh) as a browser does, and puts the rows and files of a test in place.
/// </summary>
public class Browser
{
    public static readonly string SiteDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src"));
    const string Url = "http://localhost:8080/candidateList.aspx";

    readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
    public HttpResponseMessage Response;
    public string Html;

    /// <summary>Empties the table; each row is an anonymous object of column values. Returns the new appIds.</summary>
    public static int[] Rows(params object[] rows)
    {
        using var connection = Database();
        new NpgsqlCommand("DELETE FROM candidateDetails", connection).ExecuteNonQuery();
        return rows.Select(row =>
        {
            var properties = row.GetType().GetProperties();
            var command = new NpgsqlCommand($"INSERT INTO candidateDetails ({string.Join(",", properties.Select(p => p.Name))}) VALUES ({string.Join(",", properties.Select(p => "@" + p.Name))}) RETURNING appId", connection);
            foreach (var p in properties) command.Parameters.AddWithValue(p.Name, p.GetValue(row));
            return (int)command.ExecuteScalar();
        }).ToArray();
    }

    public static NpgsqlConnection Database()
    {
        var connection = new NpgsqlConnection("Host=localhost;Database=candidateapp;Username=candidateapp;Password=candidateapp");
        connection.Open();
        return connection;
    }

    public static string File(string folder, string name)
    {
        Directory.CreateDirectory(Path.Combine(SiteDir, folder));
        string path = Path.Combine(SiteDir, folder, name);
        System.IO.File.WriteAllText(path, name);
        return path;
    }

    public async Task Get() => await Read(await client.GetAsync(Url));

    /// <summary>Posts the form back as shown, with these fields changed (null leaves one out) and eventTarget as __EVENTTARGET.</summary>
    public async Task Post(string eventTarget, params (string Name, string Value)[] changes)
    {
        var fields = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input ([^>]*)>"))
        {
            string Attribute(string name) => WebUtility.HtmlDecode(Regex.Match(input.Value, $" {name}=\"([^\"]*)\"").Groups[1].Value);
            string type = Attribute("type");
            if (type != "submit" && (type != "checkbox" || input.Value.Contains("checked")))
                fields[Attribute("name")] = type == "checkbox" ? "on" : Attribute("value");
        }
        foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]+)\"[\\s\\S]*?<option selected=\"selected\" value=\"([^\"]*)\""))
            fields[select.Groups[1].Value] = select.Groups[2].Value;
        fields["__EVENTTARGET"] = eventTarget;
        foreach (var (name, value) in changes)
        {
            if (value == null) fields.Remove(name); else fields[name] = value;
        }
        await Read(await client.PostAsync(Url, new FormUrlEncodedContent(fields)));
    }

    /// <summary>The postback target of the index-th link whose id ends in id, in page order.</summary>
    public string Link(string id, int index = 0) =>
        Regex.Matches(Html, $"__doPostBack\\(&#39;([^&]*\\${id})&#39;")[index].Groups[1].Value;

    async Task Read(HttpResponseMessage response)
    {
        Response = response;
        Html = await response.Content.ReadAsStringAsync();
    }
}
