/*
 * On closing, the detail window clears the form reference and visibility flag held statically in
 * IndicatorCalculator. On disposing, it releases designer components before the base form cleans
 * up.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TechnicalIndicators;

namespace CTPUI
{
	public partial class FormDetail : Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleFormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e) {IndicatorCalculator.DetailForm=null;IndicatorCalculator.DetailForm=null;IndicatorCalculator.DetailVisible=false;}
		[MethodImpl(MethodImplOptions.NoInlining)]
	    protected override void Dispose(bool disposing){if (disposing && components!=null) {components.Dispose();}     base.Dispose(disposing);}
	}
}
