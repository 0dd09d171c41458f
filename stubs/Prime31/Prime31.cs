// Stand-in for the Prime31 plug-ins: the namespace alone, as the scripts use none of its members.
namespace Prime31
{
	internal static class Prime31 { }
}
