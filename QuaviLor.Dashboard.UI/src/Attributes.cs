using System;

namespace QuaviLor.Dashboard.Components.Attributes
{
	/// <summary>
	/// The name shown in the component's header.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ComponentTitleAttribute : Attribute
	{
		public string Title;

		public ComponentTitleAttribute(string strTitle)
		{
			Title = strTitle;
		}
	}

	/// <summary>
	/// The header icon: an image embedded in the component's own assembly whose resource name ends
	/// with this name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ComponentIconAttribute : Attribute
	{
		public string Icon;

		public ComponentIconAttribute(string strIcon)
		{
			Icon = strIcon;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class InitialHeightAttribute : Attribute
	{
		public int Height;

		public InitialHeightAttribute(int nHeight)
		{
			Height = nHeight;
		}
	}

	/// <summary>
	/// The group the installer lists the component under.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class InstallCategoryAttribute : Attribute
	{
		public string Category;

		public InstallCategoryAttribute(string strCategory)
		{
			Category = strCategory;
		}
	}

	/// <summary>
	/// The component's menu offers Suspend and Resume.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class CanSuspendAttribute : Attribute
	{
	}

	/// <summary>
	/// The component's menu offers Preferences..., which calls ShowPreferences.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class HasPrefsAttribute : Attribute
	{
	}
}
