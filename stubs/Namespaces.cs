// Stand-in: namespaces of outside products that the project imports (`using`) without using a type from them.
namespace Facebook.Unity.Mobile { public class __N {} }
namespace Sirenix.OdinInspector { public class __N {} }
