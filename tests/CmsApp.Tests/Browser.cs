// Drives the started site over HTTP as a browser would: keeps cookies, follows redirects, and posts a
// page back with its hidden fields (__VIEWSTATE, __EVENTVALIDATION, ...) and the given inputs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

public class Browser
{
    public static readonly string Root = Environment.GetEnvironmentVariable("CMS_URL") ?? "http://127.0.0.1:8080";

    readonly HttpClient client;
    public string Url;
    public string Html;
    public HttpStatusCode Status;

    public Browser()
    {
        client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        client.Timeout = TimeSpan.FromSeconds(120);
    }

    public string Get(string path)
    {
        return Read(client.GetAsync(Absolute(path)).Result);
    }

    // Posts the current page back: its hidden fields, then the given fields (a button's name and value fires its click).
    public string PostBack(IDictionary<string, string> fields)
    {
        return UploadFiles(fields);
    }

    // Posts the current page back with a file in the given file input.
    public string Upload(IDictionary<string, string> fields, string fileField, string fileName, byte[] content)
    {
        return UploadFiles(fields, (fileField, fileName, content));
    }

    public string Post(string path, IDictionary<string, string> fields)
    {
        return Read(client.PostAsync(Absolute(path), new FormUrlEncodedContent(fields)).Result);
    }

    // Submits the page's plain form of the given id as a browser does: its hidden fields, posted to its action.
    public string Submit(string formId)
    {
        string form = Regex.Match(Html, "<form[^>]*id=\"" + formId + "\".*?</form>", RegexOptions.Singleline).Value;
        return Post(WebUtility.HtmlDecode(Regex.Match(form, "action=\"([^\"]*)\"").Groups[1].Value), Hidden(form));
    }

    static Dictionary<string, string> Hidden(string html)
    {
        var d = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(html ?? "", "<input[^>]*type=\"hidden\"[^>]*>", RegexOptions.IgnoreCase))
        {
            var name = Regex.Match(m.Value, "name=\"([^\"]*)\"");
            var value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
            if (name.Success) d[name.Groups[1].Value] = WebUtility.HtmlDecode(value.Groups[1].Value);
        }
        return d;
    }

    string Absolute(string path)
    {
        return path.StartsWith("http") ? path : Root + path;
    }

    string Read(HttpResponseMessage response)
    {
        Status = response.StatusCode;
        Url = response.RequestMessage.RequestUri.ToString();
        Html = response.Content.ReadAsStringAsync().Result;
        return Html;
    }

    // Posts the current page back as a browser does with its file inputs left empty: an empty part for each.
    public string PostBackEmptyFiles(IDictionary<string, string> fields, params string[] fileFields)
    {
        return UploadFiles(fields, fileFields.Select(name => (name, "", new byte[0])).ToArray());
    }

    public byte[] GetBytes(string path)
    {
        return client.GetByteArrayAsync(Absolute(path)).Result;
    }

    // Posts the current page back with files in several file inputs (an input left empty: a file with no name and content).
    public string UploadFiles(IDictionary<string, string> fields, params (string Field, string Name, byte[] Content)[] files)
    {
        var form = new MultipartFormDataContent();
        var values = Hidden(Html);
        foreach (var f in fields) values[f.Key] = f.Value;
        foreach (var v in values) form.Add(new StringContent(v.Value ?? ""), v.Key);
        foreach (var f in files)
        {
            var content = new ByteArrayContent(f.Content);
            content.Headers.Add("Content-Disposition", "form-data; name=\"" + f.Field + "\"; filename=\"" + f.Name + "\"");
            form.Add(content);
        }
        return Read(client.PostAsync(Url, form).Result);
    }

    // Posts the given fields and a file to path, as a page's script posts its form (without __VIEWSTATE) to an upload page.
    public string PostFile(string path, IDictionary<string, string> fields, string fileField, string fileName, byte[] content)
    {
        var form = new MultipartFormDataContent();
        foreach (var f in fields) form.Add(new StringContent(f.Value ?? ""), f.Key);
        form.Add(new ByteArrayContent(content), fileField, fileName);
        return Read(client.PostAsync(Absolute(path), form).Result);
    }
}
