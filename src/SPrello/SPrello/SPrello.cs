/*
 * Renders a SharePoint web part that hands a list-backed card board to client-side script.
 * Per-user personalizable properties name the list, view and fields. Render checks that the part
 * is configured and that a site context exists. It then emits stylesheet and script links from the
 * root web's SiteAssets folder, a setup function that builds the script-side SPrello object from
 * these settings, an optional add toolbar, and an empty div for the script to fill. The instance
 * ID is appended to every generated name so several copies on one page stay apart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;

using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint;
using System.Web.UI.WebControls;

namespace SPrello.SPrello
{
    [ToolboxItemAttribute(false)]
    public class SPrello : WebPart
    {
        public SPrello() 
        {
            // Only the title field gets a default; the other strings start null, and OnCardClick
            // starts as Nothing because that enum value is 0.
            this.TitleField = "Title";
        }

        #region Properties

        [WebDescription("The name of the list used"), WebDisplayName("List Name"), Category("Configuration"), WebBrowsable, Personalizable(PersonalizationScope.User)]
        public String ListName { get; set; }

        [WebDescription("The name of the view to use"), WebDisplayName("View Name (optional)"), Category("Configuration"), WebBrowsable, Personalizable(PersonalizationScope.User)]
        public String ViewName { get; set; }

        [WebDescription("The field containing the category information"), WebDisplayName("Category Field"), Category("Configuration"), WebBrowsable, Personalizable(PersonalizationScope.User)]
        public String CategoryField { get; set; }

        [WebDescription("The numeric field used for ordering"), WebDisplayName("Order Field (optional)"), Category("Configuration"), WebBrowsable, Personalizable(PersonalizationScope.User)]
        public String OrderField { get; set; }

        [WebDescription("The field containing the cards title"), WebDisplayName("Title Field"), Category("Configuration"), WebBrowsable, Personalizable(PersonalizationScope.User)]
        public String TitleField { get; set; }

        [WebDescription("The fields containing the cards detail"), WebDisplayName("Detail Field (optional)"), Category("Configuration"), WebBrowsable, Personalizable(PersonalizationScope.User)]
        public String DetailField { get; set; }

        /// <summary>
        /// The script receives the member name, such as "Edit_Form", not the numeric value, so
        /// renaming a member changes what the client sees.
        /// </summary>
        public enum CardClickDialogOperations
        {
            Nothing = 0,
            Display_Form = 1,
            Edit_Form = 2
        }

        [WebDescription("What should SPRello do when a user clicks on a card"), WebDisplayName("On card click show"), Category("Configuration"), WebBrowsable, Personalizable(PersonalizationScope.User)]
        public CardClickDialogOperations OnCardClick { get; set; }

        [WebDescription("Allow users to create new items"), WebDisplayName("Allow Adding"), Category("Configuration"), WebBrowsable, Personalizable(PersonalizationScope.User)]
        public bool AllowAdding { get; set; }

        [WebDescription("Log JavaScript operations to browsers console window"), WebDisplayName("Log to console"), Category("Debugging"), WebBrowsable, Personalizable(PersonalizationScope.User)]
        public bool LogToConsole { get; set; }

        #endregion

        #region Presentation Methods

        protected override void Render(HtmlTextWriter writer)
        {
            // Base output is written before the checks below, so it appears even when the part is
            // unconfigured.
            base.Render(writer);

            // Only ListName is required; other unset strings reach the script as empty quoted
            // literals.
            if (string.IsNullOrEmpty(this.ListName))
            {
                writer.Write("This web part is not yet configured. Edit the web part to setup");
                return;
            }

            // Each link of the chain is tested in order so no property is read from a null object.
            if (SPContext.Current == null || SPContext.Current.Site == null || SPContext.Current.Site.RootWeb == null)
            {
                writer.Write("Error : Couldn't find SPContext.Current.Site.RootWeb");
                return;
            }
            
            // Links
            var assetsUrl = SPUrlUtility.CombineUrl(SPContext.Current.Site.RootWeb.Url, "/SiteAssets/SPrelloAssets");
            // The version query string changes with each file version, so browsers fetch the new
            // stylesheet and WebPart.js instead of a cached copy; the jQuery files carry no
            // version.
            writer.Write("<link rel='stylesheet' type='text/css' href='{0}/WebPart.css?v={1}' />", assetsUrl, AssemblyInfo.AssemblyFileVersion);
            writer.Write("<script type='text/javascript' src='{0}/jquery.js'></script>", assetsUrl);
            writer.Write("<script type='text/javascript' src='{0}/jquery-ui.js'></script>", assetsUrl);
            writer.Write("<script language='javascript' type='text/javascript' src='{0}/{1}?v={2}'></script>", assetsUrl, "WebPart.js", AssemblyInfo.AssemblyFileVersion);

            // Setup function
            writer.Write("<script>");
            // The doubled brace is a format escape that writes a single "{" to open the function
            // body.
            writer.Write("function sprello_setup_{0}(){{", this.ID);
            // String settings are escaped as script literals and the enum name is quoted; the
            // lowercased booleans are written as bare values, so the client receives e.g.
            // "Display_Form" and true.
            writer.Write("var sp = new SPrello(\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\",\"{7}\", {8}, {9});", jsEncode(this.ID), jsEncode(this.ListName), jsEncode(this.ViewName), jsEncode(this.CategoryField), jsEncode(this.OrderField), jsEncode(this.TitleField), jsEncode(this.DetailField), this.OnCardClick.ToString(), this.AllowAdding.ToString().ToLowerInvariant(), this.LogToConsole.ToString().ToLowerInvariant());
            writer.Write("}\r\n");
            // Waits for core.js, then for sp.js, before calling this instance's setup function.
            // Here the ID is concatenated without encoding.
            writer.Write("ExecuteOrDelayUntilScriptLoaded(function(){ExecuteOrDelayUntilScriptLoaded(sprello_setup_" + this.ID + ",'sp.js');},'core.js');");
            writer.Write("</script>");

            
            // The toolbar is written before the board div, so it appears above the board.
            renderToolbar(writer);

            // Plugin Placeholder
            writer.Write("<div id='board_{0}' class='sprello-board-container'></div>", this.ID);
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Any other value is escaped so quotes and line
        /// breaks cannot end the surrounding script string early.
        /// </summary>
        private static string jsEncode(string value)
        {
            return string.IsNullOrEmpty(value) ? value : SPHttpUtility.EcmaScriptStringLiteralEncode(value);
        }

        private void renderToolbar(HtmlTextWriter writer)
        {
            // The link reads the SPrello object stored in jQuery data on this instance's board
            // div. It does nothing if setup has not attached that object yet.
            if (AllowAdding) {
                writer.Write("<div id='sprello-toolbar_{0}' class='sprello-toolbar'>", this.ID);
                writer.Write("<a href='#' onclick=\"var sprello = $('#board_{0}').data('SPrello');if (sprello != null) sprello.AddNewCard(); \"><img src='_layouts/images/rect.gif' border='0'> Add new item</a>", this.ID);
                writer.Write("</div>");
            }
        }
        #endregion

        #region Configuration pane

        /// <summary>
        /// The list is copied into an array to build the collection. Deriving the ID from the web
        /// part's ID keeps it unique per instance. Only the About panel is added here; the
        /// configuration values come from the properties marked WebBrowsable.
        /// </summary>
        public override EditorPartCollection CreateEditorParts()
        {
            var editors = new List<EditorPart>();
            var editorAbout = new AboutToolPart() { ID = this.ID + "_configToolPart" };
            editors.Add(editorAbout);

            var editorArray = new EditorPart[editors.Count];
            editors.CopyTo(editorArray);
            return new EditorPartCollection(editorArray);
        }
        #endregion
        
    }
}
