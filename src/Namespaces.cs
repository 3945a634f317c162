// Namespaces that files import with nothing of theirs in them.
namespace Assets.Script.Common
{
}

namespace HolaFramework
{
}

namespace TJ.DataManager
{
}
