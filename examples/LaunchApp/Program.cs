// The host's part, as Android does it: starts MainActivity with an Intent (carrying the BatchId
// extra of a tapped notification when a number is given) and prints the page the app shows.
using System;
using Android.App;
using Android.Content;
using VallaRen.Droid;
using VallaRen.ViewModels;
using Xamarin.Forms;

var intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
if (args.Length > 0)
{
    intent.PutExtra("BatchId", args[0]);
}
Activity.Start(intent);

var menuPage = (FlyoutPage)Xamarin.Forms.Application.Current.MainPage;
var page = ((NavigationPage)menuPage.Detail).CurrentPage;
Console.WriteLine();
Console.WriteLine($"Shown: {page.Title} page ({page.GetType().Name}), menu {(menuPage.IsGestureEnabled ? "on" : "off")}");
if (page.BindingContext is AlertListViewModel list)
{
    foreach (var alert in list.Items)
    {
        Console.WriteLine($"  [{alert.BatchId}] {alert.MessageCreated,-10} {alert.Title}: {alert.Text}{(alert.MessageRead ? " (read)" : "")}{(alert.Acknowledged != null ? " answered " + alert.Acknowledged : "")}");
    }
    Console.WriteLine(list.IsEmpty ? "  No messages." : $"  {list.RefreshDateTime}");
}
