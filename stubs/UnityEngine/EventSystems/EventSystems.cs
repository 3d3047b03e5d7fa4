// Stand-in for the game engine's UnityEngine.EventSystems: HeroComp names the namespace and uses
// nothing from it.
namespace UnityEngine.EventSystems
{
}
