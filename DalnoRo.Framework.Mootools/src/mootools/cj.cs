/*
 * A 56-byte native-layout struct of which only the first 8 bytes are named; copying and destroying
 * forward raw pointers to Module1.ate and Module1.atd.
 */
using System.Runtime.InteropServices;

namespace mootools
{
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal unsafe struct cj
    {
        private long m_data;

        public static void CopyConstruct(cj* p_target, cj* p_source)
        {
            Module1.ate(p_target, p_source);
        }
        public static void Destroy(cj* p_object)
        {
            Module1.atd(p_object);
        }
    }
}
