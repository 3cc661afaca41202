/*
 * Groups cancel entries as string arrays and order entries as int arrays.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace CTPUI
{
    public class DealPackage {
        public List<string[]> cancel = new List<string[]>();
        public List<int[]> order = new List<int[]>();
    }
}
