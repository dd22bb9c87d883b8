/*
 * Reports whether code is running inside a designer, asking DesignerProperties once and caching
 * the answer for every later read.
 */
namespace ColorWheel.Controls
{
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;

	#region Global

	public static class Global
	{
		#region Implementation Fields

		/// <summary>
		/// Null until IsVsDesignMode is first read; afterwards holds that result.
		/// </summary>
		private static bool? m_isInDesignMode;

		#endregion

		#region Public Methods

		public static bool IsVsDesignMode
		{
			get
			{
				if (!m_isInDesignMode.HasValue)
				{
					m_isInDesignMode = System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject());
				}

				return m_isInDesignMode.Value;
			}
		}

		#endregion
	}

	#endregion
}
