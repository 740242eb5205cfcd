// Stand-in for third-party namespaces the data library only imports (SFB, FullSerializer, Oxen,
// SpecialFunctions, Personal_Objects, ChartedSkies.Options, Parabox.Stl, Dummiesman, notesparticles).
namespace SFB { internal static class SfbNamespaceMarker { } }
namespace FullSerializer { internal static class FullSerializerNamespaceMarker { } }
namespace Oxen { internal static class OxenNamespaceMarker { } }
namespace SpecialFunctions { internal static class SpecialFunctionsNamespaceMarker { } }
namespace Personal_Objects { internal static class PersonalObjectsNamespaceMarker { } }
namespace ChartedSkies.Options { internal static class ChartedSkiesOptionsNamespaceMarker { } }
namespace Parabox.Stl { internal static class ParaboxStlNamespaceMarker { } }
namespace Dummiesman { internal static class DummiesmanNamespaceMarker { } }
namespace notesparticles { internal static class NotesParticlesNamespaceMarker { } }
