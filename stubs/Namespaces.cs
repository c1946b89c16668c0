// Stand-in for namespaces that the game's files import but take nothing from: each only has to exist.
namespace FullSerializer { internal class NamespaceAnchor { } }
namespace Parse { internal class NamespaceAnchor { } }
namespace TelraTia.Telemetry { internal class NamespaceAnchor { } }
namespace BELLALINInitialization { internal class NamespaceAnchor { } }
namespace UnityEngine.UI { internal class NamespaceAnchor { } }
namespace BakingTools { internal class NamespaceAnchor { } }
