using System;
using System.Threading.Tasks;
using VallaRen.Abstractions;
using VallaRen.Models;
using VallaRen.Services;

namespace VallaRen.ViewModels
{
    /// <summary>
    /// Shared by the sign-in, registration and password reset screens: the message shown under
    /// the form, and the buttons switched off while the alert service is called.
    /// </summary>
    public abstract class AccountViewModel : BaseViewModel
    {
        protected readonly APIServices apiServices = new APIServices();

        private string _message = string.Empty;
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value, "Message"); }
        }

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value, "IsEnabled"); }
        }

        /// <summary>
        /// Runs the call with the screen busy; a failure shows the service's error text.
        /// </summary>
        protected async Task<bool> CallServiceAsync(Func<Task<ApiResult<bool>>> call)
        {
            Message = string.Empty;
            IsEnabled = false;
            IsBusy = true;
            try
            {
                var result = await call();
                if (!result.Succeeded)
                {
                    Message = result.ErrorMessage;
                }
                return result.Succeeded;
            }
            finally
            {
                IsBusy = false;
                IsEnabled = true;
            }
        }
    }
}
