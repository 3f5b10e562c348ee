/*
 * The floating customer-service entries (QH_FloatQQ) for AjaxStatistics1: the first segment of its answer,
 * before the "&"-separated hit counts. JSON of the float style and the entries in their order, each as
 * [title, QQ number (or the QR image path of type 5), type]; "&" is escaped so that it cannot split the answer.
 */
using Newtonsoft.Json;

namespace CmsApp20
{
    public partial class AjaxStatistics1
    {
        private void SendQQData(string strQQStyle)
        {
            var items = Bll1.DAL1.ReadDataReaderListStr("select Title,QQNum,Type from QH_FloatQQ order by CLNG(no_order) asc,id asc", 3);
            Response.Write(JsonConvert.SerializeObject(new { style = strQQStyle, items = items },
                new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml }));
        }
    }
}
