/*
 * Base for bindable objects: Set stores a new property value and raises PropertyChanged with the
 * caller's property name only when the value differs, while RaisePropertyChanged raises it
 * unconditionally.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VxSnmpConfiguration {
// Class that implements the INotifyPropertyChanged interface using the CallerMemberName attribute.
public class BindableBase : INotifyPropertyChanged {

    public event PropertyChangedEventHandler PropertyChanged;

    public BindableBase() { }

    protected void Set<T>(ref T variable, T value, [CallerMemberName] string propertyName = "") {
        // A null current value always counts as a change, so setting null over null still raises
        // the event; otherwise object Equals decides, e.g. "a" over "a" raises nothing.
        if (variable == null || !variable.Equals(value)) {
            variable = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
    }

    protected void RaisePropertyChanged([CallerMemberName] string propertyName = "") {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }

}

}
