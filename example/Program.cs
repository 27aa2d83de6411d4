using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;

namespace SPrello.Example
{
    public class HostedPart : SPrello.SPrello
    {
        // Mono's WebPart.Direction throws NotImplementedException, and base.Render reads it.
        public override ContentDirection Direction { get { return ContentDirection.NotSet; } set { } }

        // Mono's WebPart does not declare CreateEditorParts, so the part's own method is called here.
        public EditorPartCollection EditorParts()
        {
            return base.CreateEditorParts();
        }
    }

    // Does SharePoint's part: the site context, the part's properties and a page.
    public static class Program
    {
        public static void Main(string[] args)
        {
            var siteUrl = new Uri(AppDomain.CurrentDomain.BaseDirectory).AbsoluteUri;
            SPContext.Current = new SPContext { Site = new SPSite { RootWeb = new SPWeb { Url = siteUrl } } };
            var part = new HostedPart { ID = "sprello1" };
            foreach (var setting in args.Skip(2).Select(arg => arg.Split(new[] { '=' }, 2)))
            {
                var property = TypeDescriptor.GetProperties(part)[setting[0]];
                property.SetValue(part, property.Converter.ConvertFromInvariantString(setting[1]));
            }
            // HtmlTextWriter does not flush the StreamWriter it wraps, so the StreamWriter is disposed.
            using (var file = new StreamWriter(args[1]))
            {
                var writer = new HtmlTextWriter(file);
                writer.Write("<html><head><script src='{0}sp.js'></script><script>SP.lists = {1};</script></head><body>", siteUrl, File.ReadAllText(args[0]));
                part.RenderControl(writer);
                foreach (EditorPart editor in part.EditorParts())
                {
                    editor.RenderControl(writer);
                }
                writer.Write("</body></html>");
            }
        }
    }
}
