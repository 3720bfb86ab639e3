/*
 * Turns a TreeViewItem into a Thickness whose only nonzero side is the left, so bound content
 * shifts right by a fixed base plus a step for each level GetDepth reports. Conversion works one
 * way only; ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace alriZo.ViewModel.Common
{
	public class IndentConverter : IValueConverter
	{
		private double indent;
		private double marginLeft;
		public double Indent
		{
			get
			{
				return this.indent;
			}
			set
			{
				this.indent = value;
			}
		}
		public double MarginLeft
		{
			get
			{
				return this.marginLeft;
			}
			set
			{
				this.marginLeft = value;
			}
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			TreeViewItem treeViewItem = value as TreeViewItem;
			// Any other value, including null, gets a zero margin on all sides.
			if (treeViewItem == null)
			{
				return new Thickness(0.0);
			}
			// With MarginLeft 4, Indent 19 and a depth of 2, the left margin is 4 + 19 * 2 = 42.
			return new Thickness(this.MarginLeft + this.Indent * TreeViewItemExt.GetDepth(treeViewItem), 0.0, 0.0, 0.0);
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
