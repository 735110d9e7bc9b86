// Stand-in for QFSW Quantum Console: the game imports QFSW.QC without using a type from it; the command attribute
// names the namespace.
namespace QFSW.QC
{
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field)]
    public class CommandAttribute : System.Attribute { }
}
