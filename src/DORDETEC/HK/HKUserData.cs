using System;

namespace DORDETEC.HK
{
    /// <summary>
    /// Registration answers collected by CanvasManager. Age and Gender hold one value, while
    /// Interest is a bit set.
    /// </summary>
    public class HKUserData {

        #region 유용한 Enum 함수들

        public enum Age
        {
            Empty = 0,
            Under_20 = 1,
            From_20_to_40 = 2,
            From_40_to_60 = 3,
            /// <summary>
            /// Used for the "over60" toggle; the member name is kept as it stands.
            /// </summary>
            Over_20 = 4
        }

        public enum Gender
        {
            Empty = 0,
            Male = 1,
            Female = 2,
            LGBT = 3
        }

        /// <summary>
        /// Values are powers of two so they combine; Empty (0) means no interest chosen, which the
        /// form rejects.
        /// </summary>
        [Flags]
        public enum Interest
        {
            Empty = 0,
            Realty = 1, //부동산 관심
            Public_institution_investment = 2, //공공기관 주거개발사업 투자상품 관심
            Overseas_realty_shopping = 4, //해외부동산 쇼핑 관심
            Etc = 8 //기타
        }

        public Age age;
        public Gender gender;
        public Interest interest;

        public string name = string.Empty;
        public string email = string.Empty;
        public string phoneNumber = string.Empty;

        /// <summary>
        /// OR 연산자를 이용하여 Flag를 입력함.
        /// </summary>
        /// <param name="a">입력할 Enum Flag</param>
        public void SetFlag(Interest a)
        {
            this.interest |= a;
        }

        public void UnsetFlag(Interest a)
        {
            this.interest = this.interest & ~a;
        }

        /// <summary>
        /// AND 연산자를 이용하여 Flag가 포함되어있는지 확인
        /// </summary>
        public bool HasFlag(Interest a)
        {
            // Always true for Empty, since x & 0 == 0.
            return (this.interest & a) == a;
        }

        /// <summary>
        /// XOR 연산자를 이용하여 Flag가 상태를 펴작(있으면 빼고 없으면 추가)
        /// </summary>
        public void ToogleFlag(Interest a)
        {
            // Adds the flag if it is absent and removes it if present, so two calls cancel out.
            this.interest = this.interest ^ a;
        }
        #endregion
    }
}
