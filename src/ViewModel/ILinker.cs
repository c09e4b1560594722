/*
 * Platform hook that opens a URL string, resolved through DependencyService.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace DalsaZa.ViewModel
{
    public interface ILinker
    {
        void Link(string url);

    }

}
