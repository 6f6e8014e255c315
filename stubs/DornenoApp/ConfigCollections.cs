// Stand-in for the platform's collection settings (Google Maps API keys, barcode watchers) and
// their grid editors, which raise ItemsChanged when an edit changed the items.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

namespace Dorneno.DornenoApp
{
    /// <summary>Collection editor that stores the edited list and raises ItemsChanged when it differs.</summary>
    public class ConfigItemsCollectionEditor<T> : CollectionEditor where T : ConfigListItem, new()
    {
        public static event EventHandler ItemsChanged;

        public ConfigItemsCollectionEditor() : base(typeof(List<T>)) { }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string sBefore = ConfigListItem.Format((List<T>)value);
            List<T> copy = ConfigListItem.Parse<T>(sBefore);
            object result = base.EditValue(context, provider, copy);
            if (ConfigListItem.Format((List<T>)result) != sBefore)
            {
                context.PropertyDescriptor.SetValue(context.Instance, result);
                if (ItemsChanged != null)
                    ItemsChanged(this, EventArgs.Empty);
            }
            return result;
        }
    }

    /// <summary>An item of a list setting: two fields, stored as a|b;a|b.</summary>
    public abstract class ConfigListItem
    {
        protected string m_sFirst = string.Empty, m_sSecond = string.Empty;

        public static List<T> Parse<T>(string s) where T : ConfigListItem, new()
        {
            return s.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => { string[] a = p.Split('|'); return new T { m_sFirst = a[0], m_sSecond = a.Length > 1 ? a[1] : string.Empty }; }).ToList();
        }

        public static string Format<T>(List<T> list) where T : ConfigListItem
        {
            return list == null ? string.Empty : string.Join(";", list.Select(i => (i.m_sFirst ?? "").Replace(";", "").Replace("|", "") + "|" + (i.m_sSecond ?? "").Replace(";", "").Replace("|", "")));
        }

        public override string ToString() { return m_sFirst; }
    }

    public class ConfigGoogleMapsApi : ConfigListItem
    {
        public class GoogleMapsApiKeyCollectionEditor : ConfigItemsCollectionEditor<ConfigGoogleMapsApi> { }

        public string Domain { get { return m_sFirst; } set { m_sFirst = value; } }
        public string ApiKey { get { return m_sSecond; } set { m_sSecond = value; } }

        internal static List<ConfigGoogleMapsApi> Parse(string s) { return Parse<ConfigGoogleMapsApi>(s); }
        internal static string Format(List<ConfigGoogleMapsApi> list) { return Format<ConfigGoogleMapsApi>(list); }
    }

    public class ConfigBarcode : ConfigListItem
    {
        public class BarcodeWatcherCollectionEditor : ConfigItemsCollectionEditor<ConfigBarcode> { }

        public string Folder { get { return m_sFirst; } set { m_sFirst = value; } }
        public string BarcodePattern { get { return m_sSecond; } set { m_sSecond = value; } }

        internal static List<ConfigBarcode> Parse(string s) { return Parse<ConfigBarcode>(s); }
        internal static string Format(List<ConfigBarcode> list) { return Format<ConfigBarcode>(list); }
    }
}
