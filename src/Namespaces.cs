// Namespaces that the windows name in their usings (UIPiggyClear) while taking no type from
// them; declared here so that the usings resolve.
namespace Assets.Scripts.Support { }
namespace EvtaDex.UI { }
namespace EvtaDex.Puzzle { }
namespace EvtaDex.Support { }
namespace GameDefine { }
