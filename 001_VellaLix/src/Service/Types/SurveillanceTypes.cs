using System.Collections.Generic;

namespace VellaLix.Service.Types
{
    /// <summary>
    /// The surveillance layout JSON the SDK reports (NemoServiceImpl.onSurveillanceLayoutInfoChanged).
    /// </summary>
    public class SurResp
    {
        public List<SurRespItemModel> layoutList = new List<SurRespItemModel>();
    }

    public class SurRespItemModel
    {
        public SurveillanceStatus status;
        public string dataSourceID;
        // the render window handle
        public long viewHandler;
    }
}
