/*
 * Exposes static biometric login flags; availability and both sensor kinds are hard-wired false,
 * so the enabled and login checks derived from them also yield false.
 */
#pragma warning disable CA1416
using System;

namespace SymeMex.Models
{
	public class BiometricsViewModel : BaseViewModel
	{
		public static bool BiometricsAvailable
		{
			get
			{
				return false;
			}
		}

		public static bool IsFaceID
		{
			get
			{
				return false;
			}
		}

		public static bool IsFingerprintID
		{
			get
			{
				return false;
			}
		}

		public static bool BiometricsEnabled
		{
			get => BiometricsAvailable && Settings.Instance.EnableBiometrics && Settings.Instance.BiometricsUser != Guid.Empty;
		}

		public static bool CanLogIn
		{
			// Login also needs the stored biometrics user to match the logged-in user's Id;
			// short-circuiting skips that lookup when biometrics are disabled.
			get => BiometricsEnabled && (Settings.Instance.BiometricsUser == CyveNex.UsersData.Instance.LoggedInUser.Id);
		}
	}
}
