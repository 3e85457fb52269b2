// Stand-in for the Orbit.Util and Orbit.Util.Analytics namespaces. Puzzle.cs only imports them
// (`using`) and calls nothing, and a namespace exists only if it holds a type: hence one
// internal placeholder each.
namespace Orbit.Util
{
    internal static class Placeholder { }
}

namespace Orbit.Util.Analytics
{
    internal static class Placeholder { }
}
