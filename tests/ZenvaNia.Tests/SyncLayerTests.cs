using System.IO;
using System.Text;
using Xunit;
using ZenvaNia.Common.Entity;
using ZenvaNia.Sync;
using ZenvaNia.SyncBase;

namespace ZenvaNia.Tests
{
    public class SyncLayerTests
    {
        /// <summary>
        /// A JSON frame the client sends is cut back out of the byte stream the way a server reply is,
        /// also when the next frame has only partly arrived (TNSocketClient appends further reads).
        /// </summary>
        [Fact]
        public void JsonFrameRoundTripsThroughPackagerAcrossSplitReads()
        {
            TNIDataPackagerImp packager = new TNIDataPackagerImp();
            byte[] first = packager.GetSendBuffers(new TNSocketData((int)TNDataType.CMDTYPE_JSON, Encoding.UTF8.GetBytes("{\"CMD\":\"LOGOUT\"}")));
            byte[] second = packager.GetSendBuffers(new TNSocketData((int)TNDataType.CMDTYPE_JSON, Encoding.UTF8.GetBytes("{\"RESULT\":0}")));

            MemoryStream ms = new MemoryStream();
            ms.Write(first, 0, first.Length);
            ms.Write(second, 0, 6);
            TNSocketData frame = packager.EncapNetData(ref ms);
            Assert.Equal((int)TNCmd_SyncReturn.ErrorOrJsonData, frame.Type);
            Assert.Equal("{\"CMD\":\"LOGOUT\"}", Encoding.UTF8.GetString(frame.Data));
            Assert.Null(packager.EncapNetData(ref ms));

            ms.Seek(0, SeekOrigin.End);
            ms.Write(second, 6, second.Length - 6);
            frame = packager.EncapNetData(ref ms);
            Assert.Equal("{\"RESULT\":0}", Encoding.UTF8.GetString(frame.Data));
            Assert.Equal(0, ms.Length);
        }
    }
}
