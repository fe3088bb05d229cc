// Stand-in for the game's web API: the table of every path it answers.
//
// Every answer is the envelope {"status":200,"message":...,"timestamp":...,"data":...} (status first, compact,
// as the callers search the text for {"status":200), except the downloads, which answer raw bytes (HTTP 404
// when the id is unknown). Paths match case-insensitively; any method is accepted except on editor/material,
// where GET lists and DELETE deletes. userId/sessionId (query or form) and the X-...-Auth header are never
// checked.
//
// Paths the first commit spells out (method as the code sends it):
//   POST /app/game/login, JSON body {email,password}         -> data {id, username, sessionId, skin, ...}; 2004/2005 on bad email/password
//   GET  /api/v1/game/editor/space ?spaceId                  -> data: JSON string of the space; its detail is base64 of the template JSON; 6005 if unknown
//   GET  /api/v1/game/editor/space/list                      -> data [space] of userId (detail base64)
//   GET  /api/v1/game/editor/space/alldeployed ?page (1-based) -> data {currentPage,total,pageSize,spaceEditor:[{spaceId,name,description,thumbnail}]}
//   GET  /api/v1/game/editor/space/search ?x=lon&y=lat[&range=m] -> data [spaceId] of deployed spaces within spaceSearchMeters, nearest first
//   GET  /api/v1/game/editor/space/edit ?spaceId             -> data spaceId (marks it edited by userId)
//   POST /api/v1/game/editor/space/like ?spaceId             -> toggles the user's like; data true/false (liked now)
//   GET  /api/v1/game/editor/space/like/check ?spaceId       -> data true/false
//   POST /api/v1/game/editor/space/view ?spaceId             -> counts a view; data true
//   POST /api/v1/game/editor/space/into ?spaceId             -> data number of players now in the space
//   POST /api/v1/game/editor/space/left                      -> data true
//   POST /api/v1/game/editor/space/playlist ?spaceId&playlistId -> binds and starts the playlist; data playlistId
//   GET  /api/v1/game/editor/space/play/music ?spaceId       -> data {id,userId,name,fileName,path,size,duration,playtime,createTime} of the track playing now
//   POST /api/v1/game/editor/space/lottery                   -> data {userId,spaceId,createTime,status,username}; username null when nobody won
//   POST /api/v1/game/editor/space/addcomment ?spaceId&content&skinCode&playerName&commentTime&parentId -> data new comment id
//   POST /api/v1/game/editor/space/checkcomment ?spaceId     -> data [comment with gameSpaceSubCommentList]
//   POST /api/v1/game/editor/space/deletecomment ?spaceId&id -> data true
//   POST /api/v1/game/editor/space/commentlike ?spaceId&id&likeStatus (2 like, 1 unlike, 3 dislike, 4 undislike)
//                                                            -> data: JSON string {likeCount, notLikeCount}
//   GET  /api/v1/game/editor/space/callcheck ?spaceId        -> data true while the user's AI calls there are below callLimit
//   POST /api/v1/game/editor/materialInfo/addcomment|checkcomment|deletecomment|commentlike
//        same as the space ones, keyed by materialInfoId (+ mediaIndexId&fildedId for photo-booth photos);
//        lists carry gameMaterialInfoSubCommentList
//   GET  /api/v1/game/editor/material                        -> data [file] of userId {id,userId,name,fileName,fileType,fileSize,description,url,seo,unitPrice}
//   DELETE /api/v1/game/editor/material ?id                  -> data true
//   GET  /api/v1/game/editor/material/download ?id&thumbnail=True|False -> bytes (the thumbnail if asked and stored, else the file)
//   POST /api/v1/game/editor/material/addInfo (form userId,materialId,json,coordinate=lon,lat,h) -> data {id,userId}
//   POST /api/v1/game/editor/material/updateInfo (form id,...)  -> data {id,userId}; an unknown id is added
//   POST /api/v1/game/editor/material/updateMaterialAllUser (form id,...,loginUserId) -> data {id,userId}
//   POST /api/v1/game/editor/material/deleteInfo (form id)   -> data {id,userId}
//   GET  /api/v1/game/editor/material/searchInfo ?coordinate=lon,lat,h[&range=m] -> data [world object] within rangeMeters, nearest first
//   GET  /api/v1/game/editor/material/searchUserInfo         -> data [world object] of userId
//   GET  /api/v1/game/editor/material/searchAllUsersInfo     -> data [world object]
//   GET  /api/v1/game/editor/material/materialRangeMeters    -> data rangeMeters (number)
//        world object: {id,userId,materialId,coordinate,json (string),lowClearJson,likes,views,createTime}
//   POST /api/v1/game/ebook/userEBookInfo                    -> data [{guid,name,userId,cover,pageCount}] of userId
//   POST /api/v1/game/ebook/ebookInfo ?guid                  -> data [{pageUuid,pageName}]
//   GET  /api/v1/game/ebook/download ?pageUuid               -> bytes of the page (a file whose id is the pageUuid; an e-book guid: its first page)
//   GET  /api/v1/game/product/listProducts                   -> data: JSON string of [product]
//   POST /api/v1/game/product/getProductInfo ?materialId     -> data: JSON string of the product, or "" when none
//   GET  /api/v1/game/ai/docs ?spaceId                       -> data [doc] of the space
//   POST /api/v1/game/abVideo/save (multipart uuid,file,...) -> data {id,uuid,url}; url is abVideo/download?uuid=...
//   POST /api/v1/game/abVideo/delete (multipart uuid)        -> data true
//   GET  /api/v1/game/abVideo/download ?uuid                 -> bytes
//
// Paths chosen here for ToolMgr methods whose requests the first commit never spells out:
//   ToolMgr.CheckWhetherLikeAB       GET  /api/v1/game/editor/materialInfo/like/check ?materialInfoId -> data true/false
//   ToolMgr.ABLikes                  POST /api/v1/game/editor/materialInfo/like ?materialInfoId       -> toggles; data true/false (liked now)
//   ToolMgr.ABViews                  POST /api/v1/game/editor/materialInfo/view ?materialInfoId       -> data views now
//   ToolMgr.GetTicketPayInfo         GET  /api/v1/game/editor/space/ticketpayinfo ?spaceId            -> data true/false (paid, or owner)
//   ToolMgr.GetTicketData            GET  /api/v1/game/editor/space/ticketdata ?spaceId               -> data the space's ticket
//                                         {spaceId,description,spaceHeight,dayTicket,monthTicket,seasonTicket,anualTicket,lifetimeTicke,payTicketType,payTime}
//   ToolMgr.AddIntegralValue         POST /api/v1/game/integral/addIntegralValue ?integral=N          -> data {id,userId,integral,exp,grade,propportion}
//   ToolMgr.CreatePlaylist           POST /api/v1/game/editor/space/createplaylist, JSON body [MusicModel] (or musicIds=a,b) -> data playlistId
//   ToolMgr.DownloadBindSpaceSingleMusic / DownloadSpaceAllMusics
//                                    GET  /api/v1/game/editor/space/music/download ?spaceId&id        -> bytes of the music file
//   ToolMgr.UploadMaterial           POST /api/v1/game/editor/material/upload, multipart: fields userId,name,fileType,description,url
//                                         [,seo,unitPrice], parts "file" and "thumbnail" -> data {id,materialId,name,fileName,fileType,fileSize,seo,unitPrice,url}
//   ToolMgr.HttpUpdateSpaceDetailData POST /api/v1/game/editor/space/updatedetail, form spaceId + detail (template JSON or its base64) -> data spaceId
using System;
using System.Collections.Generic;

namespace Backend
{
    public static class Routes
    {
        public static Dictionary<string, Func<Req, Reply>> Build()
        {
            var r = new Dictionary<string, Func<Req, Reply>>(StringComparer.OrdinalIgnoreCase);
            void Add(string path, Func<Req, Reply> h) => r["* " + path] = h;
            const string G = "/api/v1/game/";

            Add("/app/game/login", MaterialApi.Login);

            Add(G + "editor/space", SpaceApi.Get);
            Add(G + "editor/space/list", SpaceApi.List);
            Add(G + "editor/space/alldeployed", SpaceApi.AllDeployed);
            Add(G + "editor/space/search", SpaceApi.Search);
            Add(G + "editor/space/edit", SpaceApi.Edit);
            Add(G + "editor/space/like", SpaceApi.Like);
            Add(G + "editor/space/like/check", SpaceApi.LikeCheck);
            Add(G + "editor/space/view", SpaceApi.View);
            Add(G + "editor/space/into", SpaceApi.Into);
            Add(G + "editor/space/left", SpaceApi.Left);
            Add(G + "editor/space/playlist", SpaceApi.BindPlaylist);
            Add(G + "editor/space/createplaylist", SpaceApi.CreatePlaylist);
            Add(G + "editor/space/play/music", SpaceApi.PlayMusic);
            Add(G + "editor/space/music/download", SpaceApi.MusicDownload);
            Add(G + "editor/space/lottery", SpaceApi.Lottery);
            Add(G + "editor/space/callcheck", SpaceApi.CallCheck);
            Add(G + "editor/space/ticketpayinfo", SpaceApi.TicketPayInfo);
            Add(G + "editor/space/ticketdata", SpaceApi.TicketData);
            Add(G + "editor/space/updatedetail", SpaceApi.UpdateDetail);

            foreach (string area in new[] { "editor/space/", "editor/materialInfo/" })
            {
                Add(G + area + "addcomment", CommentApi.Add);
                Add(G + area + "checkcomment", CommentApi.Check);
                Add(G + area + "deletecomment", CommentApi.Delete);
                Add(G + area + "commentlike", CommentApi.Like);
            }

            Add(G + "editor/materialInfo/like", MaterialApi.ObjectLike);
            Add(G + "editor/materialInfo/like/check", MaterialApi.ObjectLikeCheck);
            Add(G + "editor/materialInfo/view", MaterialApi.ObjectView);

            r["GET " + G + "editor/material"] = MaterialApi.ListFiles;
            r["DELETE " + G + "editor/material"] = MaterialApi.DeleteFile;
            Add(G + "editor/material/download", MaterialApi.Download);
            Add(G + "editor/material/upload", MaterialApi.Upload);
            Add(G + "editor/material/addInfo", MaterialApi.AddInfo);
            Add(G + "editor/material/updateInfo", MaterialApi.UpdateInfo);
            Add(G + "editor/material/updateMaterialAllUser", MaterialApi.UpdateInfo);
            Add(G + "editor/material/deleteInfo", MaterialApi.DeleteInfo);
            Add(G + "editor/material/searchInfo", MaterialApi.SearchInfo);
            Add(G + "editor/material/searchUserInfo", MaterialApi.SearchUserInfo);
            Add(G + "editor/material/searchAllUsersInfo", MaterialApi.SearchAllUsersInfo);
            Add(G + "editor/material/materialRangeMeters", MaterialApi.RangeMeters);

            Add(G + "ebook/userEBookInfo", MaterialApi.UserEBooks);
            Add(G + "ebook/ebookInfo", MaterialApi.EBookPages);
            Add(G + "ebook/download", MaterialApi.EBookDownload);
            Add(G + "product/listProducts", MaterialApi.ListProducts);
            Add(G + "product/getProductInfo", MaterialApi.ProductInfo);
            Add(G + "ai/docs", MaterialApi.AiDocs);
            Add(G + "abVideo/save", MaterialApi.VideoSave);
            Add(G + "abVideo/delete", MaterialApi.VideoDelete);
            Add(G + "abVideo/download", MaterialApi.VideoDownload);
            Add(G + "integral/addIntegralValue", MaterialApi.AddIntegral);
            return r;
        }
    }
}
