// Part of the small working replacement of the program's web service: the table tradeId -> handler.
// Each handler is one small static method taking the Call and returning the reply object.
using System;
using System.Collections.Generic;
using LitJson;

namespace Server
{
    public static class Trades
    {
        public static Dictionary<string, Func<Call, JsonData>> Table()
        {
            return new Dictionary<string, Func<Call, JsonData>>
            {
                // start-up and sign-in (ClientInit)
                { "diy3d_queryClientVersion", Startup.QueryClientVersion },
                { "diy3d_clientLogin", Startup.ClientLogin },
                { "diy3d_clientRegister", Startup.Register },
                { "diy3d_newClientRegister", Startup.Register },
                { "diy3d_userLogout", Startup.UserLogout },
                // reference data (Config)
                { "diy3d_queryAreaList", Reference.QueryAreaList },
                { "diy3d_queryAllClass", Reference.QueryAllClass },
                { "diy3d_queryClientMessageList", Reference.QueryClientMessageList },
                { "diy3d_queryCityWeather", Reference.QueryCityWeather },
                // the hub's windows (NGUICommUIController)
                { "diy3d_saveFeedback", Hub.SaveFeedback },
                { "diy3d_queryProductList", Hub.QueryProductList },
                { "diy3d_addToShopCart", Hub.AddToShopCart },
                // plans (rooms)
                { "diy3d_addRoom", Rooms.AddRoom },
                { "diy3d_updateRoom", Rooms.UpdateRoom },
                { "diy3d_queryRoomList", Rooms.QueryRoomList },
                { "diy3d_queryMyRoomList", Rooms.QueryMyRoomList },
                { "diy3d_queryRoom", Rooms.QueryRoom },
                { "diy3d_deleteRoom", Rooms.DeleteRoom },
                // the 3D view's catalogue
                { "diy3d_queryModelList", Catalogue.QueryModelList },
                { "diy3d_queryClientSkinList", Catalogue.QueryClientSkinList },
                { "diy3d_queryPartList", Catalogue.QueryPartList },
                { "diy3d_queryMaterialList", Catalogue.QueryMaterialList },
                // renders
                { "diy3d_addRendering", Renders.AddRendering },
                { "diy3d_queryPendingRenderingList", Renders.QueryPendingRenderingList },
                { "diy3d_queryPendingRenderingImage", Renders.QueryPendingRenderingImage },
                { "diy3d_queryPendingRenderingSolidImage", Renders.QueryPendingRenderingSolidImage },
            };
        }
    }
}
