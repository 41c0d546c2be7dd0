// Stand-in for UnityEngine: placeholder
namespace UnityEngine { public class Placeholder {} }
