// TownComp names the namespace Stores and uses nothing from it: declared empty beside the store
// stand-in.
namespace Stores
{
}
