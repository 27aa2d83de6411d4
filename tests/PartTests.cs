/*
 * Runs the example program as the part's host and checks the HTML page it writes: the asset links
 * and script setup call, the toolbar only when adding is allowed, the message for an unconfigured
 * part, the error without a site context and the about tool part with its version.
 */
using System.IO;
using System.Linq;
using System.Web.UI;
using Microsoft.SharePoint;
using SPrello.Example;
using SPrello.SPrello;
using Xunit;

namespace SPrello.Tests
{
    public class PartTests
    {
        private static string WritePage(params string[] settings)
        {
            var page = Path.GetTempFileName();
            // The first two arguments are the list data file, relative to the test's working
            // directory, and the output page; each setting after them sets one Name=Value property
            // of the part.
            Program.Main(new[] { "../../../../example/tasks.json", page }.Concat(settings).ToArray());
            return File.ReadAllText(page);
        }

        [Fact]
        public void ConfiguredPartWritesAssetsSetupAndToolbarOnlyWhenAdding()
        {
            var page = WritePage("ListName=Li\"st", "CategoryField=Status", "OnCardClick=Edit_Form", "AllowAdding=true");
            Assert.Matches("/SiteAssets/SPrelloAssets/WebPart.css\\?v=1.0.5.0'.*/SiteAssets/SPrelloAssets/WebPart.js\\?v=1.0.5.0'", page);
            // The quote in the list name comes out escaped, through the encoder that the stub maps
            // to JavaScriptStringEncode.
            Assert.Contains("new SPrello(\"sprello1\",\"Li\\\"st\",\"\",\"Status\",\"\",\"Title\",\"\",\"Edit_Form\", true, false);", page);
            Assert.Contains("ExecuteOrDelayUntilScriptLoaded(function(){ExecuteOrDelayUntilScriptLoaded(sprello_setup_sprello1,'sp.js');},'core.js');", page);
            Assert.Matches("\\$\\('#board_sprello1'\\).*Add new item.*<div id='board_sprello1'", page);
            Assert.DoesNotContain("Add new item", WritePage("ListName=Tasks"));
        }

        [Fact]
        public void UnconfiguredPartWritesNoScript()
        {
            var page = WritePage();
            Assert.Contains("This web part is not yet configured.", page);
            Assert.DoesNotContain("new SPrello", page);
        }

        [Fact]
        public void PartWithoutSiteContextWritesError()
        {
            // Clears the shared static context; WritePage sets it again for later tests.
            SPContext.Current = null;
            var writer = new StringWriter();
            new HostedPart { ListName = "Tasks" }.RenderControl(new HtmlTextWriter(writer));
            Assert.Contains("Error : Couldn't find SPContext.Current.Site.RootWeb", writer.ToString());
        }

        [Fact]
        public void ToolPaneHoldsAboutPartWithVersion()
        {
            var editor = Assert.Single(new HostedPart { ID = "sprello1" }.EditorParts());
            Assert.Equal("sprello1_configToolPart", Assert.IsType<AboutToolPart>(editor).ID);
            var page = WritePage();
            Assert.Contains("Copyright &copy; 2011-14", page);
            Assert.Contains("Version : 1.0.5.0", page);
        }
    }
}
