/*
 * Window that lets the user drag it by its body with the left mouse button.
 */
using System.Windows;


namespace VxSnmpConfiguration {
public class DialogWindow : Window {

	public DialogWindow() {
		MouseLeftButtonDown += (s, e) => {
			if(e.Handled) return;
			this.DragMove();
			e.Handled = true;
		};
	}
}

}
