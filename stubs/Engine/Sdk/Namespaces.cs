// Stand-in for namespaces the scripts import but take nothing from: Unity Analytics and the Live2D Cubism SDK.
// A referenced assembly shows a namespace only through a type in it, hence one internal marker each.
namespace UnityEngine.Analytics { internal static class Marker { } }
namespace Live2D.Cubism.Core { internal static class Marker { } }
namespace Live2D.Cubism.Framework.LookAt { internal static class Marker { } }
