// Stand-in for the Triangle.NET mesher (not that library): the CrossSection stand-in meshes
// contours through the internal mesher.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CrossSection")]
