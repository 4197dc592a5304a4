/*
 * Checks the rules the views rely on: ClientConnectionViewModel's change notification and unset
 * defaults, and Command's CanExecute and Execute.
 */
namespace TelriNo.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using TelriNo.Views;
    using Xunit;

    public class ViewModelTests
    {
        /// <summary>
        /// The rules every view rests on: change notification, unset defaults and the command's
        /// CanExecute and Execute.
        /// </summary>
        [Fact]
        public void PropertiesNotifyAndCommandsExecute()
        {
            var model = new ClientConnectionViewModel();
            var changed = new List<string>();
            model.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            model.SendMessage = "hi";
            // Setting the same value again still raises PropertyChanged, which is why two
            // SendMessage entries are expected.
            model.SendMessage = "hi";
            model.IPAddressText = "host ";

            Assert.Equal(new[] { "SendMessage", "SendMessage", "IPAddressText" }, changed);
            Assert.Equal("hi", model.SendMessage);
            Assert.Null(model.RecivedMessage);

            ICommand plain = new Command(executeAction: param => { });
            // plain has no guard and accepts null; guarded defers to its function, so null gives
            // false and 1 gives true.
            ICommand guarded = new Command(executeAction: param => { }, canExecuteFunc: param => param != null);
            Assert.True(plain.CanExecute(null));
            Assert.False(guarded.CanExecute(null));
            Assert.True(guarded.CanExecute(1));

            var fault = new InvalidOperationException("broken");
            ICommand failing = new Command(executeAction: param => throw fault);
            // Execute wraps the thrown exception: the original becomes InnerException and the
            // wrapper keeps its message.
            var thrown = Assert.ThrowsAny<Exception>(() => failing.Execute(null));
            Assert.Same(fault, thrown.InnerException);
            Assert.Equal("broken", thrown.Message);
        }
    }
}
