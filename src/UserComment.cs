/*
 * Response shapes for three comment threads: on spaces, on photo booths and on ABObj items. Each
 * response wraps a list of top-level comments in status, message and timestamp strings. Each
 * top-level comment carries its replies in a list whose element type has no list of its own, so
 * threads are one level deep. Counts, times and like status are all strings.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Networking;

public class SpaceMessageData
{
    public string status;
    public string message;
    public string timestamp;
    public List<SpaceMessage> data = new List<SpaceMessage>();
}

public class SpaceMessage
{
    public string id;
    public string userId;
    public string spaceId;
    public string content;
    public string commentId;
    /// <summary>
    /// Like and dislike counts arrive as text and need parsing before any arithmetic.
    /// </summary>
    public string likeCount;
    public string notLikeCount;
    public string skinCode;
    public string playerName;
    public string commentTime;
    public string likeStatus;
    public string subCommentCount;

    public List<SubSpaceMessage> gameSpaceSubCommentList = new List<SubSpaceMessage>();
}

public class SubSpaceMessage
{
    public string id;
    public string userId;
    public string spaceId;
    public string content;
    public string commentId;
    public string likeCount;
    public string notLikeCount;
    public string skinCode;
    public string playerName;
    public string commentTime;
    public string likeStatus;
}

public class PhotoBoothMessageData
{
    public string status;
    public string message;
    public string timestamp;
    public List<PhotoBoothMessage> data = new List<PhotoBoothMessage>();
}

public class PhotoBoothMessage
{
    public string id;
    public string userId;
    /// <summary>
    /// Photo booth comments are keyed by materialInfoId instead of spaceId.
    /// </summary>
    public string materialInfoId;
    public string content;
    public string commentId;
    public string likeCount;
    public string notLikeCount;
    public string skinCode;
    public string playerName;
    public string commentTime;
    public string likeStatus;
    public string subCommentCount;

    /// <summary>
    /// Same field name as in ABObjMessage. Only the element type differs, so JSON for either thread
    /// uses the same key.
    /// </summary>
    public List<SubPhotoBoothMessage> gameMaterialInfoSubCommentList = new List<SubPhotoBoothMessage>();
}

public class SubPhotoBoothMessage
{
    public string id;
    public string userId;
    public string materialInfoId;
    public string content;
    public string commentId;
    public string likeCount;
    public string notLikeCount;
    public string skinCode;
    public string playerName;
    public string commentTime;
    public string likeStatus;
}

public class ABObjMessageData
{
    public string status;
    public string message;
    public string timestamp;
    public List<ABObjMessage> data = new List<ABObjMessage>();
}

public class ABObjMessage
{
    public string id;
    public string userId;
    /// <summary>
    /// Field for field the same as PhotoBoothMessage, but kept as a separate type.
    /// </summary>
    public string materialInfoId;
    public string content;
    public string commentId;
    public string likeCount;
    public string notLikeCount;
    public string skinCode;
    public string playerName;
    public string commentTime;
    public string likeStatus;
    public string subCommentCount;

    public List<SubABObjMessage> gameMaterialInfoSubCommentList = new List<SubABObjMessage>();
}

public class SubABObjMessage
{
    public string id;
    public string userId;
    public string materialInfoId;
    public string content;
    public string commentId;
    public string likeCount;
    public string notLikeCount;
    public string skinCode;
    public string playerName;
    public string commentTime;
    public string likeStatus;
}
