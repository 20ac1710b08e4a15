/*
 * Base class for view models that raises PropertyChanged for one name, for several names, or for a
 * property chosen by a lambda. Every path goes through the virtual single-name method, so a
 * subclass can hook all notifications in one place.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Sytazo.SEP.Foundation.ViewModels {
    [Serializable]
    public abstract class NotificationObject : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;


        protected virtual void RaisePropertyChanged( string propertyName ) {
            // Copies the handler to a local first, so an unsubscribe between the null check and
            // the call cannot leave the call on null.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if ( handler != null ) {
                handler( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }

        protected void RaisePropertyChanged( params string[] propertyNames ) {
            // A null array throws, but a null entry inside it is raised as is, and WPF bindings
            // treat a null name as all properties changed.
            if ( propertyNames == null ) {
                throw new ArgumentNullException( "propertyNames" );
            }
            foreach ( string current in propertyNames ) {
                this.RaisePropertyChanged( current );
            }
        }

        protected void RaisePropertyChanged<T>( Expression<Func<T>> propertyExpression ) {
            // An expression such as () => Title is reduced to its member name by PropertySupport,
            // so the name need not be written as a string literal.
            string propertyName = PropertySupport.ExtractPropertyName<T>( propertyExpression );
            this.RaisePropertyChanged( propertyName );
        }
    }
}
