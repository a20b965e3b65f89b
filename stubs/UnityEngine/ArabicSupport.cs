// Stand-in for the ArabicSupport store asset: the namespace, which ad only names in a using.
namespace ArabicSupport
{
    public static class ArabicFixer { }
}
