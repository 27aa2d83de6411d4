/*
 * Supplies a tool-pane editor panel that only shows static information: a heading, attribution
 * lines and the assembly file version read from the shared AssemblyInfo constant. It holds no
 * settings, so SyncChanges does nothing and ApplyChanges reports success without touching the web
 * part.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;

namespace SPrello.SPrello
{
    public class AboutToolPart : EditorPart
    {
        public AboutToolPart()
        {
            this.Title = "About";
            // Starts collapsed so it does not push the configuration editors down the pane.
            this.ChromeState = PartChromeState.Minimized;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<h2><a target='_blank' href='http://sprello.codeplex.com/'>SPrello</a></h2>");
            writer.Write("<p><a target='_blank' href='http://sprello.codeplex.com/'> - A SharePoint UI inspired by </a><a href='http://trello.com' target='blank'>Trello.com</a></p>");
            writer.Write("<br />");
            writer.Write("<p style='text-align:center'><em>By <strong><a target='_blank' href='http://www.webparts-vendor.example/?utm_source=toolpart&utm_medium=app&utm_campaign=SPrello&utm_content=about'>Brinelia - web parts for Microsoft SharePoint</a></strong></em></p>");
            writer.Write("<br />");
            writer.Write("<p style='text-align:center; font-size:x-small;'>Copyright &copy; 2011-14<br>Brinelia Technology Ltd.</p>");            
            // Uses the Write(string, object) format overload, so {0} is replaced by the version
            // constant.
            writer.Write("<p style='text-align:center; font-size:xx-small;'>Version : {0}</p>", AssemblyFileVersion);
            writer.Write("<br />");

            // Called last so any base output follows the custom markup.
            base.Render(writer);
        }

        public override void SyncChanges()
        {
          
        }

        public override bool ApplyChanges()
        {
            // Nothing is edited here, so the apply always succeeds.
            return true;
        }

        private static string AssemblyFileVersion {
            get {
                return AssemblyInfo.AssemblyFileVersion;
            } 
        }

    }
}
