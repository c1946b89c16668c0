// Stand-in for the Full Inspector editor plugin's InspectorCategory attribute (an editor grouping; no
// effect at run time). Written from the game's calls, not from the original library.
using System;

namespace FullInspector
{
	public class InspectorCategoryAttribute : Attribute
	{
		public InspectorCategoryAttribute(string category)
		{
		}
	}
}
