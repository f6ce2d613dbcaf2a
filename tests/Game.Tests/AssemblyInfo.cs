// 엔진 대역은 씬이 하나라서 테스트 클래스를 하나씩 돌린다
[assembly: CollectionBehavior(DisableTestParallelization = true)]
