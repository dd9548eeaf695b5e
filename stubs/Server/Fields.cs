// Stand-in for the game server's parameter parsing: a request's fields from its query string and its form body.
namespace StandInServer;

public class Fields
{
    /// <summary>
    /// Names match in any letter case here; Rails params keys are case-sensitive.
    /// </summary>
    private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, IFormFile> _files = new Dictionary<string, IFormFile>(StringComparer.OrdinalIgnoreCase);

    public static async Task<Fields> Read(HttpContext context)
    {
        Fields fields = new Fields();
        foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in context.Request.Query)
        {
            fields._values[pair.Key] = pair.Value.ToString();
        }
        if (context.Request.HasFormContentType)
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in form)
            {
                fields._values[pair.Key] = pair.Value.ToString();
            }
            foreach (IFormFile file in form.Files)
            {
                fields._files[file.Name] = file;
            }
        }
        return fields;
    }

    public string this[string name]
    {
        get
        {
            string value;
            return _values.TryGetValue(name, out value) ? value : null;
        }
    }

    public bool Has(string name)
    {
        return !string.IsNullOrEmpty(this[name]);
    }

    public int Int(string name, int fallback = 0)
    {
        int value;
        return int.TryParse(this[name], out value) ? value : fallback;
    }

    public bool Bool(string name)
    {
        string value = this[name];
        return value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1");
    }

    public IFormFile File(string name)
    {
        IFormFile file;
        return _files.TryGetValue(name, out file) ? file : null;
    }
}
