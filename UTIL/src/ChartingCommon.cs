/*
 * Defines three chart-setting enumerations. The first is a flags set of bar corners to round,
 * built from four single-bit values and their sums. The other two are rendering and cumulative
 * modes, and each ends with a Max member equal to its count of real modes.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace UTIL
{
	/// <summary>
	/// CornerCurveModes enumeration describes
	/// the possible rounding configurations for chart bars
	/// </summary>
	[Flags]
	public enum CornerCurveModes 
	{
		None = 0,
		TopLeft = 1,
		/// <summary>
		/// Each corner doubles the previous bit, giving 1, 2, 4 and 8, so corners combine with
		/// bitwise OR without overlapping.
		/// </summary>
		TopRight = TopLeft * 2,
		TopLeftTopRight = TopLeft + TopRight,

		BottomLeft = TopRight * 2,
		TopLeftBottomLeft = BottomLeft + TopLeft,
		TopRightBottomLeft = BottomLeft + TopRight,
		TopLeftTopRightBottomLeft = BottomLeft + TopLeft + TopRight,

		BottomRight = BottomLeft * 2,
		BottomRightTopLeft = BottomRight + TopLeft,
		BottomRightTopRight = BottomRight + TopRight,
		BottomRightTopLeftTopRight = BottomRight + TopLeft + TopRight,

		BottomRightBottomLeft = BottomRight + BottomLeft,
		BottomRightTopLeftBottomLeft = BottomRight + BottomLeft + TopLeft,
		BottomRightTopRightBottomLeft = BottomRight + BottomLeft + TopRight,

		/// <summary>
		/// All is 15; the named sums cover every pair and triple of corners, so each value from 0
		/// to 15 has a name.
		/// </summary>
		All = TopLeft + TopRight + BottomRight + BottomLeft
	}

	/// <summary>
	/// Chart Rendering Mode
	/// </summary>
	public enum ChartRenderingMode 
	{
		Linear3d = 0,
		BarWith3d = 1,

		Max = 2
	}

	/// <summary>
	/// Chart Cumulative Mode
	/// </summary>
	public enum ChartCumulativeMode 
	{
		StartFrom0 = 0,
		StartFromLastValue = 1,

		Max = 2
	}
}
