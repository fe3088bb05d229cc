/*
 * Orbits the camera around a target. Pinch or the scroll wheel zooms, and a one-finger drag or a
 * mouse drag rotates. Input adds to _velocityX and _velocityY, which turn the yaw and pitch and
 * then decay each frame, so motion coasts after release. Everything runs in LateUpdate, and Init
 * captures the starting angles from the transform.
 */
using DG.Tweening;
using UnityEngine;

namespace MS
{
	public class FollowTarget : MonoBehaviour
	{
		public float height = 20f;

		public float distance = 20f;

		public float min = 10f;

		public float max = 60f;

		public bool doZoom = true;

		public bool doRotate = true;

		public Transform target;

		public float zoomStep = 30f;

		public float zoomSpeed = 5f;

		public float xSpeed = 3f;

		public float ySpeed = 3f;

		public float smoothTime = 2f;

		public Vector3 targetOffsetPos;

		private float _heightWanted;

		private float _distanceWanted;

		/// <summary>
		/// Overwritten by Init from the transform's euler angles before the first LateUpdate.
		/// </summary>
		private float _rotationYAxis = 230f;

		private float _rotationXAxis = -8f;

		private float _velocityX;

		private float _velocityY;

		private Touch _oldTouch1;

		private Touch _oldTouch2;

		private float _scaleFactor;

		public float currAngle = 45f;

		public float wantedScale = 20f;
	 
		/// <summary>
		/// On the first LateUpdate, the wanted distance becomes wantedScale and the pitch eases
		/// from 25 to currAngle. The yaw is reset to 0. This happens even if target is still null.
		/// </summary>
		public bool isInit = true;
		[Range(-90, 90)] 
		public float verticalMaxAngle = 80; //定义相机最大X方向偏转角度
		[Range(-90, 90)]
		public float verticalMinAngle = -5; //定义相机最小X方向偏转角度

		private Quaternion _rotationResult;

		private Vector3 _targetAdjustedPosition;

		private void Start()
		{
			Init();
		}

		private void Init()
		{
			Vector3 eulerAngles = transform.eulerAngles;
			this._rotationYAxis = eulerAngles.y;
			this._rotationXAxis = eulerAngles.x;
			print("相机初始位置" + _rotationXAxis.ToString());
			_heightWanted = this.height;
			_distanceWanted = this.distance;
		}

		private void LateUpdate()
		{
			if (isInit)
			{
				_distanceWanted = wantedScale;
				_rotationXAxis = 25;
				DOTween.To(() => _rotationXAxis, x => _rotationXAxis = x, currAngle, 0.5f);
				_rotationYAxis = 0;
				isInit = false;
			}
			if (target == null)
				return;

			if (doZoom)
			{
				
				if (Input.touchCount > 1)
									{
					Touch touch0 = Input.GetTouch(0);
					Touch touch1 = Input.GetTouch(1);

					if (touch1.phase == TouchPhase.Began)
					{
						_oldTouch2 = touch1;
						_oldTouch1 = touch0;
					}

					// The spread is measured against the touches saved when the second finger
					// began, and it is applied on every frame. For example, fingers moving from
					// 200 px to 300 px apart give 0.1, times zoomStep 30, which is 3 units closer
					// per frame while the fingers are held.
					float preDist = Vector2.Distance(_oldTouch1.position, _oldTouch2.position);
					float curDist = Vector2.Distance(touch0.position, touch1.position);

					float offsetDist = curDist - preDist;
					_scaleFactor = offsetDist / 1000f;

					float ds = _scaleFactor;
					_heightWanted -= zoomStep * ds;
					_distanceWanted -= zoomStep * ds;
				}

				// The scroll wheel is read only when there are no touches, so touch and mouse zoom
				// do not add together.
				if (Input.touchCount <= 0)
				{
					float ds = Input.GetAxis("Mouse ScrollWheel");
					_heightWanted -= zoomStep * ds;
					_distanceWanted -= zoomStep * ds;
				}

				// Wanted values are clamped to [min, max]. Actual values then move a fraction of
				// deltaTime*zoomSpeed toward them each frame.
				_heightWanted = Mathf.Clamp(_heightWanted, min, max);
				_distanceWanted = Mathf.Clamp(_distanceWanted, min, max);

				height = Mathf.Lerp(height, _heightWanted, (Time.deltaTime * zoomSpeed));
				distance = Mathf.Lerp(distance, _distanceWanted, (Time.deltaTime * zoomSpeed));

			}


			if (doRotate)
			{
				if (Input.touchCount == 1 )
				{
					
					Touch finger0 = Input.GetTouch(0);
					
					// The drag is measured from the point where the finger went down, not from the
					// previous frame.
					if (Input.touches[0].phase == TouchPhase.Began)
					{
						_oldTouch1 = finger0;
					}

					if (Input.touches[0].phase == TouchPhase.Moved)
					{
						// 手指移动的距离
						float touchDeltaPositionX = finger0.position.x - _oldTouch1.position.x;
						float touchDeltaPositionY = finger0.position.y - _oldTouch1.position.y;

						// 根据手指移动的距离计算摄像机旋转的速度
						_velocityX += xSpeed * touchDeltaPositionX * 0.02F * Time.deltaTime;
						_velocityY += ySpeed * touchDeltaPositionY * 0.02F * Time.deltaTime;
					}
				}
				 
				if (Input.GetMouseButton(2)  ||  Input.GetMouseButton(0) ||  Input.GetMouseButton(1) )
				{
					float deadPoint = 0;
					// With a dead point of 0, any nonzero axis value counts.
					if (Mathf.Abs(Input.GetAxis("Mouse X")) > deadPoint)
					{
						_velocityX += xSpeed * Input.GetAxis("Mouse X") * 0.02F;
					}

					if (Mathf.Abs(Input.GetAxis("Mouse Y")) > deadPoint)
					{
						_velocityY += ySpeed * Input.GetAxis("Mouse Y") * 0.02F;
					}
				}

				_rotationYAxis += _velocityX;
				_rotationXAxis -= _velocityY;
				
				
				// The lower bound is the negated verticalMinAngle. With the defaults 80 and -5,
				// the pitch stays within [5, 80].
				if (_rotationXAxis >= verticalMaxAngle)
				{
					_rotationXAxis = verticalMaxAngle;
				}
				else if(_rotationXAxis  <= -verticalMinAngle) {
					_rotationXAxis = -verticalMinAngle;
				}
			}

			// The camera sits distance units back along the rotated view axis from the target plus
			// offset. At a pitch of 45 and a distance of 20, it sits about 14.1 above and 14.1
			// behind, looking down.
			_rotationResult = Quaternion.Euler(_rotationXAxis, _rotationYAxis, 0);
			Vector3 vector = new Vector3(0, 0, -distance);
			Vector3 position = _rotationResult * vector + target.position + targetOffsetPos;
			transform.rotation = _rotationResult;
			transform.position = position;

			// Velocity loses a fraction of deltaTime*smoothTime each frame. This is the inertia
			// after input stops.
			_velocityX = Mathf.Lerp(_velocityX, 0, Time.deltaTime * smoothTime);
			_velocityY = Mathf.Lerp(_velocityY, 0, Time.deltaTime * smoothTime);
		}

		/// <summary>
		/// Steps the angle by 360 until it lies within [-360, 360], then clamps it. For example,
		/// 725 becomes 365, then 5, before the clamp to [min, max].
		/// </summary>
		public float ClampAngle(float angle, float min, float max)
		{
			while (angle < -360 || angle > 360)
			{
				if (angle < -360)
				{
					angle += 360;
				}

				if (angle > 360)
				{
					angle -= 360;
				}
			}

			return Mathf.Clamp(angle, min, max);
		}
	}
}
