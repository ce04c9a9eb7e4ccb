using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.UIPresenter;

namespace ATV320OperateModel
{
    /// <summary>
    /// Presenter of the operate panel: creates its business model and hands it the changes of the
    /// linked model data.
    /// </summary>
    public class ATV320OperateBusinessPresenter : UIBusinessPresenter
    {
        public const string cPanelId = "ATV320OperatePanel";

        public ATV320OperateBusinessPresenter(IKernel kernel) : base(kernel, cPanelId)
        {
            BusinessModel = new ATV320OperateBusinessModel(this);
            BusinessModel.Initialize();
        }

        public ATV320OperateBusinessModel BusinessModel { get; }

        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            BusinessModel.NotificationLinkedDataHasChanged(objectId, newValue);
        }
    }
}
