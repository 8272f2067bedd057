// Stand-in for EO.Web: Runtime.AddLicense and a data-bound Menu rendered as nested lists of links.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EO.Web
{
    public static class Runtime
    {
        // There is no licence server here: no key is ever counted as valid.
        public static void AddLicense(string key)
        {
        }
    }

    public class DataBinding
    {
        public string DataField { get; set; }
        public string Property { get; set; }
    }

    public class MenuItem
    {
        public string Text { get; set; }
        public string NavigateUrl { get; set; }
        public string LeftIconUrl { get; set; }
        public bool IsSeparator { get; set; }
        public List<MenuItem> Items { get; } = new List<MenuItem>();
    }

    public class Menu : WebControl
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();
        public List<EO.Web.DataBinding> Bindings { get; } = new List<EO.Web.DataBinding>();
        public bool EnableKeyboardNavigation { get; set; }
        public object DataSource { get; set; }
        public string DataFields { get; set; }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        public override void DataBind()
        {
            base.DataBind();
            DataView view = DataSource as DataView ?? (DataSource as DataTable)?.DefaultView;
            if (view == null || string.IsNullOrEmpty(DataFields))
            {
                return;
            }
            string[] fields = DataFields.Split('|');
            foreach (DataRowView row in view)
            {
                List<MenuItem> level = Items;
                MenuItem item = null;
                foreach (string field in fields)
                {
                    object value = row[field];
                    if (value == null || value == DBNull.Value)
                    {
                        break;
                    }
                    string text = value.ToString();
                    item = level.FirstOrDefault(i => i.Text == text);
                    if (item == null)
                    {
                        item = new MenuItem { Text = text };
                        level.Add(item);
                    }
                    level = item.Items;
                }
                if (item == null)
                {
                    continue;
                }
                foreach (EO.Web.DataBinding b in Bindings)
                {
                    object value = row[b.DataField];
                    if (value == DBNull.Value)
                    {
                        continue;
                    }
                    if (b.Property == "NavigateUrl")
                    {
                        item.NavigateUrl = value.ToString();
                    }
                    else if (b.Property == "LeftIcon-Url")
                    {
                        item.LeftIconUrl = value.ToString();
                    }
                    else if (b.Property == "IsSeparator")
                    {
                        item.IsSeparator = Convert.ToBoolean(value);
                    }
                }
            }
        }

        private static object Pack(List<MenuItem> items)
        {
            return items.Select(i => new object[] { i.Text, i.NavigateUrl, i.LeftIconUrl, i.IsSeparator, Pack(i.Items) }).ToArray<object>();
        }

        private static void Unpack(object packed, List<MenuItem> items)
        {
            foreach (object[] p in (object[])packed)
            {
                MenuItem item = new MenuItem { Text = (string)p[0], NavigateUrl = (string)p[1], LeftIconUrl = (string)p[2], IsSeparator = (bool)p[3] };
                Unpack(p[4], item.Items);
                items.Add(item);
            }
        }

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), Pack(Items));
        }

        protected override void LoadViewState(object savedState)
        {
            Pair pair = (Pair)savedState;
            base.LoadViewState(pair.First);
            Items.Clear();
            Unpack(pair.Second, Items);
        }

        private string Url(string url)
        {
            return url.StartsWith("~") ? ResolveUrl(url) : url;
        }

        private void RenderItems(HtmlTextWriter writer, List<MenuItem> items)
        {
            writer.Write("<ul>");
            foreach (MenuItem item in items)
            {
                writer.Write("<li>");
                if (item.IsSeparator)
                {
                    writer.Write("<hr />");
                }
                else
                {
                    if (!string.IsNullOrEmpty(item.LeftIconUrl))
                    {
                        writer.Write("<img src=\"" + HttpUtility.HtmlAttributeEncode(Url(item.LeftIconUrl)) + "\" alt=\"\" /> ");
                    }
                    string text = HttpUtility.HtmlEncode(item.Text);
                    writer.Write(string.IsNullOrEmpty(item.NavigateUrl) ? "<span>" + text + "</span>"
                        : "<a href=\"" + HttpUtility.HtmlAttributeEncode(Url(item.NavigateUrl)) + "\">" + text + "</a>");
                }
                if (item.Items.Count > 0)
                {
                    RenderItems(writer, item.Items);
                }
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderItems(writer, Items);
            writer.Write("<div>EO.Web stand-in: no valid licence is registered.</div>");
        }
    }
}
