// Namespaces that the pickers name in usings; nothing in them is called.
namespace MapEditor
{
}

namespace BlockSet.Modding.Methods
{
}
