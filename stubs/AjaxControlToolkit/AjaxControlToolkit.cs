// Stand-in for AjaxControlToolkit: TabContainer/TabPanel, ModalPopupExtender and extenders, with server-side behaviour only.
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(false), PersistChildren(true)]
    public class TabContainer : WebControl, IPostBackEventHandler
    {
        public event EventHandler ActiveTabChanged;

        public int ActiveTabIndex
        {
            get { return (int)(ViewState["ActiveTabIndex"] ?? 0); }
            set { ViewState["ActiveTabIndex"] = value; }
        }

        public bool AutoPostBack { get; set; }

        public TabPanel[] Tabs
        {
            get { return Controls.OfType<TabPanel>().ToArray(); }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void AddParsedSubObject(object obj)
        {
            if (obj is TabPanel)
            {
                base.AddParsedSubObject(obj);
            }
        }

        protected virtual void OnActiveTabChanged(EventArgs e)
        {
            if (ActiveTabChanged != null)
            {
                ActiveTabChanged(this, e);
            }
        }

        /// <summary>
        /// Every tab click posts back here, and AutoPostBack is ignored. The toolkit instead
        /// switches tabs in the browser without a postback unless AutoPostBack is set.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            int index = int.Parse(eventArgument);
            if (index != ActiveTabIndex)
            {
                ActiveTabIndex = index;
                OnActiveTabChanged(EventArgs.Empty);
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            TabPanel[] tabs = Tabs;
            writer.Write("<div class=\"ajax__tab_header\">");
            for (int i = 0; i < tabs.Length; i++)
            {
                writer.Write("<span" + (i == ActiveTabIndex ? " class=\"ajax__tab_active\"" : "") + "><a href=\"javascript:"
                    + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(this, i.ToString()))
                    + "\">" + HttpUtility.HtmlEncode(tabs[i].HeaderText) + "</a></span> ");
            }
            writer.Write("</div><div class=\"ajax__tab_body\">");
            RenderChildren(writer);
            writer.Write("</div>");
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class TabPanel : Control
    {
        public string HeaderText { get; set; }

        [TemplateInstance(TemplateInstance.Single), PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate ContentTemplate { get; set; }

        protected override void OnInit(EventArgs e)
        {
            if (ContentTemplate != null)
            {
                ContentTemplate.InstantiateIn(this);
            }
            base.OnInit(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            TabContainer container = Parent as TabContainer;
            bool active = container == null || Array.IndexOf(container.Tabs, this) == container.ActiveTabIndex;
            writer.Write("<div id=\"" + ClientID + "\"" + (active ? "" : " style=\"display:none\"") + ">");
            RenderChildren(writer);
            writer.Write("</div>");
        }
    }

    public class ExtenderBase : Control
    {
        public string TargetControlID { get; set; }
    }

    public class ValidatorCalloutExtender : ExtenderBase
    {
    }

    /// <summary>
    /// Like ValidatorCalloutExtender, this renders no script, so no calendar appears and Format is
    /// unused, unlike the toolkit.
    /// </summary>
    public class CalendarExtender : ExtenderBase
    {
        public string Format { get; set; }
    }

    /// <summary>
    /// Emits no client script, so clicking TargetControlID opens nothing, and BackgroundCssClass,
    /// DropShadow, OkControlID and CancelControlID are unused. Only Show or Hide before PreRender
    /// sets the popup's display style, unlike the toolkit's client-side popup.
    /// </summary>
    public class ModalPopupExtender : ExtenderBase
    {
        private bool shown;

        public string PopupControlID { get; set; }
        public string BackgroundCssClass { get; set; }
        public string OkControlID { get; set; }
        public string CancelControlID { get; set; }
        public bool DropShadow { get; set; }

        public void Show()
        {
            shown = true;
        }

        public void Hide()
        {
            shown = false;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control popup = string.IsNullOrEmpty(PopupControlID) ? null : NamingContainer.FindControl(PopupControlID);
            CssStyleCollection style = popup is WebControl ? ((WebControl)popup).Style : popup is HtmlControl ? ((HtmlControl)popup).Style : null;
            if (style != null)
            {
                if (shown)
                {
                    style.Remove("display");
                }
                else
                {
                    style["display"] = "none";
                }
            }
        }
    }
}
