/*
 * Shows a modal personalisation screen and, if it returns mrOk and the device is synchronised,
 * downloads a fixed list of six file identifiers while a wait dialog is shown. The constructor
 * resolves the owner to its root device, which both the screen and the wait dialog use.
 */
namespace ATV320PersonalisationService
{
	using ARCHI = DD.SysDev.Architecture;
	using ARCHILAYER = ArchitectureLayer;
	using DEV = DD.SysDev.Device;

	public class ATV320Personalisation : DEV.FunctionService
	{
		public const string m_strFunctionModelId = "PersonalisationServiceId";
		public const string m_strServiceId = "PersonalisationServiceId";
		private readonly ARCHI.DeviceBrick m_DeviceBrick;

		public ATV320Personalisation(ARCHILAYER.Architecture.IArchitectureElement ServiceOwner) : base(ATV320Personalisation.m_strFunctionModelId, ATV320Personalisation.m_strServiceId, ServiceOwner)
		{
			// The field stays unset unless the owner is a DeviceBrick whose root is also a
			// DeviceBrick.
			if ((ServiceOwner != null) && (ServiceOwner is ARCHI.DeviceBrick deviceBrick) && (GetRootDevice(deviceBrick) is ARCHI.DeviceBrick rootDevice))
			{
				this.m_DeviceBrick = rootDevice;
			}
		}

		protected static ARCHI.IDeviceBrick GetRootDevice(ARCHI.DeviceBrick deviceBrick)
		{
			ARCHI.IDeviceBrick currentDevice = deviceBrick;
			// Climbing stops at a device with no parent or with itself as parent.
			while ((currentDevice.ParentDevice != null) && (currentDevice.ParentDevice != currentDevice))
			{
				currentDevice = currentDevice.ParentDevice;
			}
			return currentDevice;
		}

		protected override bool ExecuteFunction()
		{
			if (this.AskForPersonalisation(global::ATV320Personalisation.ATV320PersonalisationScreen.ModalResult.mrOk))
			{
				ATV320FunctionsTools.PleaseDialogBoxManager pleaseDialogBoxManager = new ATV320FunctionsTools.PleaseDialogBoxManager(this.m_DeviceBrick);
				if (!pleaseDialogBoxManager.Equals(null) && global::ATV320Personalisation.DeviceTool.IsSynchronised(this.kernel))
				{
					pleaseDialogBoxManager.LaunchWaitDialogBox();
					// The finally block closes the wait dialog even if the download throws.
					try
					{
						this.DownloadConfiguration();
					}
					finally
					{
						pleaseDialogBoxManager.CloseWaitDialogBox();
					}
				}
			}

			// Returns true whether the user cancelled, the device was unsynchronised, or the
			// download ran.
			return true;
		}

		public void DownloadConfiguration()
		{
			int nBytesPerFileId = 4;
			int nFilesPerAna = 3;
			int nMaxAna = 2;

			// 4 × 3 × 2 = 24 bytes; the loops fill entries in the order (0,0,18,0), (0,0,18,1),
			// (0,0,19,0), (0,0,19,1), (0,0,23,0), (0,0,23,1).
			byte[] bFiles = new byte[nBytesPerFileId * nFilesPerAna * nMaxAna];

			byte[] bSetMeasCparAct = { 18, 19, 23};

			int count = 0;
			for (byte bi=0; bi < nFilesPerAna; bi++)
			{
				for (byte bj=0; bj < nMaxAna; bj++)
				{
					bFiles[count++] = 0;
					bFiles[count++] = 0;
					bFiles[count++] = bSetMeasCparAct[bi];
					bFiles[count++] = bj;
				}
			}

			ATV320DriveV1DeviceServices.Download.DownloadFileService.DownloadFiles(bFiles, this.kernel);
		}

		private bool AskForPersonalisation(object param)
		{
			return global::ATV320Personalisation.ATV320PersonalisationScreen.ShowModal(this.m_DeviceBrick.Kernel, new object[] { param }) 
				== global::ATV320Personalisation.ATV320PersonalisationScreen.ModalResult.mrOk;
		}
	}
}
