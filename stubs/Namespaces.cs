namespace Facebook.Unity.Mobile { public class __N {} }
namespace Sirenix.OdinInspector { public class __N {} }
