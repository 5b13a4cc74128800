// Stand-in for the Toast plug-in: BoxSkillContent and ButtonSkillLevelUp import its namespace and
// use nothing from it.
namespace Toast {
}
