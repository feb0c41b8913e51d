// Stands in for UnityEngine.FontStyle, which the labels' localization settings store.
namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
