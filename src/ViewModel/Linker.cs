/*
 * Opens a web address on the device through Xamarin.Forms, as the ILinker registered with
 * DependencyService.
 */
using System;
using Xamarin.Forms;

[assembly: Dependency(typeof(DalsaZa.ViewModel.Linker))]

namespace DalsaZa.ViewModel
{
    public class Linker : ILinker
    {
        public void Link(string url)
        {
            Device.OpenUri(new Uri(url));
        }
    }
}
