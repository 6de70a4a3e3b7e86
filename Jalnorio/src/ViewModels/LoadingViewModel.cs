/*
 * Exposes the API service's key check as an awaitable bool.
 */
using System;
using System.Threading.Tasks;

namespace Jalnorio.ViewModels
{
    public class LoadingViewModel : ViewModelBase
    {
        public async Task<bool> CheckKey()
        {
            return await API.IsKeyValid();
        }
    }
}
