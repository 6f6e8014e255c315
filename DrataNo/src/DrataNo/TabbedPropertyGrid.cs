using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataNo
{
	/// <summary>
	/// A PropertyGrid that shows only some properties of its object: BrowsableProperties (when set)
	/// lists the names to show, HiddenProperties and HiddenAttributes those to leave out, and
	/// FilterProperties keeps those whose name, display name, description or category holds a text.
	/// NoFilter shows the object as it is. SelectedObject stays the object itself.
	/// </summary>
	public class TabbedPropertyGrid : PropertyGrid
	{
		private object m_oSelected;
		private string m_sFilter = string.Empty;
		private Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public TabbedPropertyGrid()
		{
			// Properties the object hides or shows at run time (TypeDescriptor.Refresh) are re-read.
			TypeDescriptor.Refreshed += delegate(RefreshEventArgs e)
			{
				if (m_oSelected != null && (e.TypeChanged == m_oSelected.GetType() || e.ComponentChanged == m_oSelected) && !IsDisposed)
				{
					if (InvokeRequired) BeginInvoke(new MethodInvoker(delegate { SelectedObject = m_oSelected; }));
					else SelectedObject = m_oSelected;
				}
			};
		}

		[DefaultValue(null)]
		public string[] BrowsableProperties { get; set; }

		[DefaultValue(null)]
		public string[] HiddenProperties { get; set; }

		[DefaultValue(null)]
		public AttributeCollection HiddenAttributes { get; set; }

		[DefaultValue(false)]
		public bool NoFilter { get; set; }

		public new object SelectedObject
		{
			get { return m_oSelected; }
			set
			{
				m_oSelected = value;
				ReadValues();
				base.SelectedObject = (value == null || NoFilter) ? value : new FilteredObject(this, value);
			}
		}

		public override void Refresh()
		{
			ReadValues();
			base.Refresh();
		}

		private void ReadValues()
		{
			m_Values.Clear();
			if (m_oSelected != null)
			{
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(m_oSelected))
				{
					try { m_Values[pd.Name] = pd.GetValue(m_oSelected); }
					catch (Exception) { }
				}
			}
		}

		/// <summary>
		/// OldValue is the value the property had before the change, taken from the values read when
		/// the object was shown (Mono's grid hands the new value as the old one).
		/// </summary>
		protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
		{
			object oOld = e.OldValue;
			if (e.ChangedItem != null && e.ChangedItem.PropertyDescriptor != null && m_Values.ContainsKey(e.ChangedItem.PropertyDescriptor.Name))
			{
				oOld = m_Values[e.ChangedItem.PropertyDescriptor.Name];
				m_Values[e.ChangedItem.PropertyDescriptor.Name] = e.ChangedItem.Value;
			}
			base.OnPropertyValueChanged(new PropertyValueChangedEventArgs(e.ChangedItem, oOld));
			// A handler that showed a dialog may have made Mono's grid list the object's own
			// properties again; the filter is applied anew once the change is done.
			if (!NoFilter && IsHandleCreated)
				BeginInvoke(new MethodInvoker(delegate { SelectedObject = m_oSelected; }));
		}

		/// <summary>Shows the properties that hold sText (ignoring case); an empty text shows all.</summary>
		public void FilterProperties(string sText)
		{
			m_sFilter = sText ?? string.Empty;
			SelectedObject = m_oSelected;
			if (m_sFilter.Length > 0)
				ExpandAllGridItems();
		}

		/// <summary>Sizes the description pane to iLines lines of text.</summary>
		public void SetDescriptionLines(int iLines)
		{
			foreach (Control c in Controls)
			{
				string sType = c.GetType().Name;
				if (sType.IndexOf("DocComment", StringComparison.OrdinalIgnoreCase) >= 0 || sType.IndexOf("Help", StringComparison.OrdinalIgnoreCase) >= 0)
				{
					System.Reflection.PropertyInfo pi = c.GetType().GetProperty("Lines");
					if (pi != null)
						pi.SetValue(c, iLines, null);
					else
						c.Height = (iLines + 2) * Font.Height;
					PerformLayout();
				}
			}
		}

		private bool Shows(PropertyDescriptor pd)
		{
			if (BrowsableProperties != null && Array.IndexOf(BrowsableProperties, pd.Name) < 0)
				return false;
			if (HiddenProperties != null && Array.IndexOf(HiddenProperties, pd.Name) >= 0)
				return false;
			if (HiddenAttributes != null)
				foreach (Attribute a in HiddenAttributes)
					if (pd.Attributes.Contains(a))
						return false;
			if (m_sFilter.Length == 0)
				return true;
			foreach (string s in new[] { pd.Name, pd.DisplayName, pd.Description, pd.Category })
				if (s != null && s.IndexOf(m_sFilter, StringComparison.OrdinalIgnoreCase) >= 0)
					return true;
			return false;
		}

		/// <summary>Hands the grid the object's own properties, less those the filter leaves out.</summary>
		private class FilteredObject : CustomTypeDescriptor
		{
			private readonly TabbedPropertyGrid m_Grid;
			private readonly object m_oInner;

			public FilteredObject(TabbedPropertyGrid grid, object oInner) : base(TypeDescriptor.GetProvider(oInner).GetTypeDescriptor(oInner))
			{
				m_Grid = grid;
				m_oInner = oInner;
			}

			public override PropertyDescriptorCollection GetProperties() { return GetProperties(null); }

			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				List<PropertyDescriptor> list = new List<PropertyDescriptor>();
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(m_oInner, attributes))
					if (m_Grid.Shows(pd))
						list.Add(pd);
				return new PropertyDescriptorCollection(list.ToArray());
			}

			public override object GetPropertyOwner(PropertyDescriptor pd) { return m_oInner; }
		}
	}
}
