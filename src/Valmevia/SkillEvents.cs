/*
 * Holds the event-name suffix that Reflect joins to a caster's type name.
 */
namespace Valmevia
{
    public class SkillEvents
    {
        public static readonly string Reflect = "Reflect";
    }
}
