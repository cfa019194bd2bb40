/*
 * Concrete skills manager that adds nothing, so every skill keeps its default.
 */
namespace Oblerio
{
    public class EmptySkillsManager : SkillsManager
    {
    }
}
