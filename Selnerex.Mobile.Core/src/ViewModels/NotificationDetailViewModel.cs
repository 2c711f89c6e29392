/*
 * Waits for a notification sent from PlannedAssetViewModel under the "OpenNotificationDetail"
 * message, stores it and its progress as a fraction, then looks up the files attached to it
 * through FileService. LoadingFile and HasFile track that lookup for the view, and an unauthorized
 * error sends the user to the login page.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using System;
using System.Linq;

namespace Selnerex.Mobile.Core.ViewModels
{
  public class NotificationDetailViewModel : BaseViewModel
  {
    private Notification _notification;

    public Notification Notification
    {
      get { return _notification; }
      set
      {
        Set(ref _notification, value);
      }
    }

    private File _file;

    public File File
    {
      get { return _file; }
      set
      {
        Set(ref _file, value);
      }
    }

    private bool _loadingFile;

    public bool LoadingFile
    {
      get { return _loadingFile; }
      set
      {
        Set(ref _loadingFile, value);
      }
    }

    private bool _hasFile;

    public bool HasFile
    {
      get { return _hasFile; }
      set
      {
        Set(ref _hasFile, value);
      }
    }

    private float _progress;

    public float Progress
    {
      get { return _progress; }
      set { Set(ref _progress, value); }
    }

    public NotificationDetailViewModel()
    {
      // Subscribing in the constructor lets the message arrive before any other setup.
      MessengerService.Subscribe<PlannedAssetViewModel, Notification>(this, "OpenNotificationDetail", OpenNotificationDetail);
    }

    private void OpenNotificationDetail(PlannedAssetViewModel arg1, Notification arg2)
    {
      if (arg2 == null)
      {
        return;
      }
      // After the first non-null notification, later messages with this key no longer reach this
      // instance.
      MessengerService.Unsubscribe<PlannedAssetViewModel, Notification>(this, "OpenNotificationDetail");
      Notification = arg2;
      // Turns a percentage into a 0–1 fraction; for example 45 gives 0.45, and a null progress
      // gives 0.
      Progress = (Notification.Progress / 100f) ?? 0;
      // Clears any earlier file so a notification without files shows none.
      File = null;
      GetFile();
    }

    private async void GetFile()
    {
      try
      {
        LoadingFile = true;
        HasFile = false;
        // Returning here still runs the finally block, so LoadingFile goes back to false.
        if (Notification == null || Notification.NotificationId == null) { return; }
        var files = await FileService.GetFileByEntityId(Notification.NotificationId,
                                                        EntityEnum.Notify.ToString(),
                                                        Settings.AppId);
        if (files != null && files.Count > 0)
        {
          HasFile = true;
          // Only the first of the returned files is kept.
          File = files.First();
        }
      }
      catch (UnauthorizedAccessException)
      {
        NavigationService.GoToLoginPage();
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex);
      }
      finally
      {
        LoadingFile = false;
      }
    }
  }
}
