using Xamarin.Forms;
using DalsaZa.View;

namespace DalsaZa
{
    public class App : Application
    {
        public App()
        {
            // The root page is wrapped in a NavigationPage so later pages can be pushed onto a
            // navigation stack from it.
            MainPage = new NavigationPage(new MainPage());
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
