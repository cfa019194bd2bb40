// Stand-in for the outside `Helpers` namespace that src/EnemyGallerySpawner.cs imports; src/ uses
// none of its members, so only the namespace is declared.
namespace Helpers
{
}
